/*
 * Lazily creates one shared resource Manager for MainAssembly from a sub-path and numeric
 * language, defaulting to "res" and language 1. If the first load fails, it switches that same
 * instance to language 1 and loads again.
 */
using System.Reflection;
using System.Runtime.InteropServices;

namespace Autodesk.Common
{
	[ComVisible(false)]
    internal class AResourcesControlManager
    {

        private static AResourcesControl.Manager m_ResControl = null;

        /// <summary>
        /// While null, MainAssembly falls back to the executing assembly.
        /// </summary>
        private static Assembly assembly = null;
        public static AResourcesControl.Manager Get()
        {
            return Get("res", 1);
        }

        public static AResourcesControl.Manager Get(long Lang)
        {
            return Get("res", Lang);
        }

        public static AResourcesControl.Manager Get(string SubPath, long Lang)
        {
            // Only the first call's arguments matter; later calls with another SubPath or Lang
            // return the cached manager unchanged.
            if (object.ReferenceEquals(m_ResControl, null))
            {
                m_ResControl = new AResourcesControl.Manager(MainAssembly, Lang, SubPath);
                if (!m_ResControl.Loaded())
                {
                    m_ResControl.Language = 1;
                    //语言使用英文
                    m_ResControl.Load();
                }
            }
            return m_ResControl;
        }
        /// <summary>
        /// 获取或设置主程序集
        /// </summary>
        public static Assembly MainAssembly
        {
            get
            {
                if (assembly == null)
                {
                    return Assembly.GetExecutingAssembly();
                }
                else
                {
                    return assembly;
                }
            }
            set
            {
                assembly = value;
            }

        }
    }
}
