/*
 * Caches one process-wide CultureManager for the resources of MainAssembly. The manager is chosen
 * either by a numeric language code or by a culture name. When the requested set does not load, it
 * falls back to language 1 or "en-US". The Get overloads reuse the cached manager while the
 * request matches the last one seen, and delegate to ReGet, which always builds a new manager,
 * when it changes. All state is static, so the numeric and named overloads overwrite the same
 * cached manager. Separate members swap and restore the current thread's cultures and lazily
 * report the system default culture.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Autodesk.Common.AResourcesControl;

namespace Autodesk.Common
{
    internal class AResourcesControlCultureManager
    {

        /// <summary>
        /// Backing field for MainAssembly; while it is null the getter substitutes the assembly
        /// containing this code, so assigning null restores that default.
        /// </summary>
        private static Assembly assembly = null;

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

        /// <summary>
        /// Last code passed to Get(long); it starts at -1, so the first call with any other code
        /// goes through ReGet.
        /// </summary>
        private static long m_Language = -1;
        /// <summary>
        /// Last culture name passed to Get(string), compared on each call to choose between reuse
        /// and rebuild.
        /// </summary>
        private static string m_CultureInfo = "";

        /// <summary>
        /// The single cached manager returned by every Get overload and replaced by both ReGet
        /// overloads; null until one of them has run.
        /// </summary>
        private static CultureManager m_ResControl = null;

        /// <summary>
        /// Windows API returning the system default locale identifier, turned into a CultureInfo by
        /// the two User* properties.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr GetSystemDefaultLCID();
        

        /// <summary>
        /// 获取语言容器
        /// </summary>
        public static CultureManager Get()
        {
            // Returns whatever the last Get or ReGet cached, or null if none has run yet.
            return m_ResControl;
        }
        /// <summary>
        /// 获取相应语言的容器
        /// </summary>
        /// <param name="Lang">语言代码包括1,2,3,4</param>
        /// <returns></returns>
        public static CultureManager Get(long Lang)
        {
            // A code different from the remembered one records the code and rebuilds; for example
            // Get(2) after Get(1) skips the cache.
            if (Lang != m_Language)
            {
                m_Language = Lang;
                return ReGet(Lang); 
            }

            // Reached only when Lang equals the remembered code; building here covers a cache that
            // is still null, such as a first call of Get(-1).
            if (object.ReferenceEquals(m_ResControl, null))
            {
                m_ResControl = new CultureManager(MainAssembly, Lang);

                if (!m_ResControl.Loaded())
                {
                    // The fallback manager is kept even if language 1 does not load either.
                    m_ResControl = new CultureManager(MainAssembly, 1);
                    //语言使用英文
                }
            }

            return m_ResControl;
        }
        /// <summary>
        /// 重新获取相应语言的容器
        /// </summary>
        /// <param name="Lang"></param>
        /// <returns></returns>
        public static CultureManager ReGet(long Lang)
        {
            // Always replaces the cache regardless of m_Language, which only Get(long) updates.
            m_ResControl = new CultureManager(MainAssembly, Lang);
            if (!m_ResControl.Loaded())
            {
                m_ResControl = new CultureManager(MainAssembly, 1);
                //语言使用英文
            }
            return m_ResControl;
        }
        /// <summary>
        /// 以语言名称获取语言容器
        /// </summary>
        /// <param name="CultureInfoName">如zh-CN,en-US</param>
        /// <returns></returns>
        public static CultureManager Get(string CultureInfoName)
        {

            // Rebuilds when the name changes or the remembered name no longer matches the thread's
            // UI culture; repeated Get("fr-FR") on a thread whose UI culture is en-US therefore
            // rebuilds on every call.
            if (CultureInfoName !=m_CultureInfo || m_CultureInfo!=Thread.CurrentThread.CurrentUICulture.Name)
            {
                m_CultureInfo = CultureInfoName;
                return ReGet(CultureInfoName);
            }
            // Reached only when the name matches both the remembered name and the UI culture;
            // builds only if nothing is cached yet.
            if (object.ReferenceEquals(m_ResControl, null))
            {
                m_ResControl = new CultureManager(MainAssembly, CultureInfoName);

                if (!m_ResControl.Loaded())
                {
                    m_ResControl = new CultureManager(MainAssembly, "en-US");
                    //语言使用英文
                }
            }
            return m_ResControl;
        }

        /// <summary>
        /// 重新获取相应语言的容器
        /// </summary>
        /// <param name="CultureInfoName"></param>
        /// <returns></returns>
        public static CultureManager ReGet(string CultureInfoName)
        {
            // Same as the numeric ReGet but falls back by culture name, and leaves m_CultureInfo
            // untouched.
            m_ResControl = new CultureManager(MainAssembly, CultureInfoName);
            if (!m_ResControl.Loaded())
            {
                m_ResControl = new CultureManager(MainAssembly, "en-US");
                //语言使用英文
            }
            return m_ResControl;
        }

        /// <summary>
        /// 设置当前线程的文化信息
        /// </summary>
        /// <param name="CultureName"></param>
        public static void CurrentThreadCultureSet(string CultureName)
        {

            // Saves both cultures before switching so CurrentThreadCultureRestore can put them
            // back; the saved pair is static, so a second Set before Restore overwrites it. An
            // unknown name makes the CultureInfo constructor throw after saving but before the
            // thread changes.
            TempUICultureRef = Thread.CurrentThread.CurrentUICulture;
            TempCultureRef = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(CultureName);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(CultureName);
        }
        /// <summary>
        /// 恢复当前线程的文化信息
        /// </summary>
        public static void CurrentThreadCultureRestore()
        {
            // Meant to follow CurrentThreadCultureSet on the same thread; without a prior Set the
            // saved fields are still null.
            Thread.CurrentThread.CurrentUICulture = TempUICultureRef;
            Thread.CurrentThread.CurrentCulture = TempCultureRef;
        }

        /// <summary>
        /// Lazy caches for the two User* properties; once filled they are never recomputed.
        /// </summary>
        private static CultureInfo CurrentUICultureRef = null;
        private static CultureInfo CurrentCultureRef = null;
        /// <summary>
        /// Cultures saved by CurrentThreadCultureSet for CurrentThreadCultureRestore.
        /// </summary>
        private static CultureInfo TempUICultureRef = null;
        private static CultureInfo TempCultureRef = null;

        /// <summary>
        /// 用户当前的文化信息
        /// </summary>
        public static CultureInfo UserCurrentCulture {
            get
            {
                // Computed once from the system default LCID; if CultureInfo rejects that
                // identifier, the calling thread's culture at first access is cached instead.
                if (CurrentCultureRef==null)
                {
                    try
                    {
                        CurrentCultureRef = new CultureInfo((int)GetSystemDefaultLCID());
                    }
                    catch (Exception)
                    {
                        CurrentCultureRef = Thread.CurrentThread.CurrentCulture;
                    }

                }
                return CurrentCultureRef;
            }
        }
        /// <summary>
        /// 用户当前的UI文化信息
        /// </summary>
        public static CultureInfo UserCurrentUICulture {
            get
            {
                // Uses the same system LCID as UserCurrentCulture, with the thread's UI culture as
                // the fallback.
                if (CurrentUICultureRef == null)
                {
                    try
                    {
                        CurrentUICultureRef = new CultureInfo((int)GetSystemDefaultLCID());
                    }
                    catch (Exception)
                    {
                        CurrentUICultureRef = Thread.CurrentThread.CurrentUICulture;
                    }
                }
                return CurrentUICultureRef;
            }
        }

    }
}
