using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable]
    public class DesignGroupItem : MLDataBase
    {
        public int GroupID { get; set; }
        public List<int> Groups { get; set; }
        public ArrayOfDesignItem Items { get; set; }
    }
}
