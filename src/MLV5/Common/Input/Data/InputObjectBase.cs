using System;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// An object of the input screen; its kind is set by the constructor of the subclass.
    /// </summary>
    [System.Serializable]
    public abstract class InputObjectBase : MLDataBase
    {
        protected TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType m_eInputObjectType;

        [XmlIgnore]
        public TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType InputObjectType
        {
            get { return this.m_eInputObjectType; }
        }
        public string ObjectID { get; set; }
        public int InputOrder { get; set; }
        public string Name { get; set; }
    }
}
