using System;

namespace TELRIVIA.MLV5.Common.Input.Data
{
    [System.Serializable]
    public abstract class InputObjectBase : MLDataBase
    {
        public string ObjectID { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        protected TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType m_eInputObjectType;
        public TELRIVIA.MLV5.Common.InputSetting.EnumInputObjectType InputObjectType { get; set; }
        public int InputOrder { get; set; }
        public string Name { get; set; }
    }
}
