using System;

namespace TELRIVIA.MLV5
{
    public class CultureController
    {
        public CultureController() { throw new NotImplementedException(); }
        public bool ChangeCurrentThreadCultureToMLCulture() { throw new NotImplementedException(); }
        public void RestoreCurrentThreadCulture() { throw new NotImplementedException(); }
    }
}
