using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Which column of a print data row each input field fills: the input fields in their input
    /// order take the columns 0, 1, 2 ...
    /// </summary>
    public class PrintFieldInfos
    {
        private Dictionary<string, int> m_oFields = new Dictionary<string, int>();

        /// <summary>
        /// The column of each input field, by its ObjectID.
        /// </summary>
        public Dictionary<string, int> Fields
        {
            get { return this.m_oFields; }
        }

        public static PrintFieldInfos Create(ArrayOfInputObject oInputObjects)
        {
            PrintFieldInfos oInfos = new PrintFieldInfos();
            foreach (InputObjectBase oInput in oInputObjects.Where(oObject => oObject.InputObjectType == EnumInputObjectType.Input).OrderBy(oObject => oObject.InputOrder))
            {
                oInfos.m_oFields[oInput.ObjectID] = oInfos.m_oFields.Count;
            }
            return oInfos;
        }
    }
}
