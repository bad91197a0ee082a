using System;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    /// <summary>
    /// One design group: the names of the design objects in it and the IDs of its child groups.
    /// </summary>
    [Serializable]
    public class DesignGroupItem : MLDataBase
    {
        public int GroupID { get; set; }
        public ArrayOfGroupItem Groups { get; set; }
        public ArrayOfDesignItem Items { get; set; }

        public DesignGroupItem()
        {
            this.Groups = new ArrayOfGroupItem();
            this.Items = new ArrayOfDesignItem();
        }

        public override object Clone()
        {
            DesignGroupItem oNew = new DesignGroupItem();
            oNew.GroupID = this.GroupID;
            oNew.Groups = this.Groups == null ? null : this.Groups.Clone() as ArrayOfGroupItem;
            oNew.Items = this.Items == null ? null : this.Items.Clone() as ArrayOfDesignItem;
            return oNew;
        }
    }
}
