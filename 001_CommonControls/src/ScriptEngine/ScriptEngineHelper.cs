/*
 * Runs C# snippets through ExpressionEngine and reports any exception through the static
 * CompilationException event as message, stack trace and source. After a failure, a shared static
 * flag makes every later Evaluate call do nothing until ResetCompilationFailed clears it.
 */
using System;

namespace CommonControls.ScriptEngine
{
    public class ScriptEngineHelper
    {
        public delegate void CompilationExceptionDelegate(string message) ;
        public static event CompilationExceptionDelegate CompilationException;

        static bool _CompileFailed=false;

        public static void ResetCompilationFailed()
        {
            _CompileFailed = false;

        }
        /// <summary>
        /// Force compiling the provided code snippet
        /// </summary>
        /// <param name="snippet"></param>
        public static void ForceCompile(string snippet)
        {
            try
            {
                // A new object is passed as the item; when the failure flag is already set, this
                // call compiles nothing.
                Evaluate(new object(), snippet);
            }
            catch (Exception ex)
            {
                if(CompilationException!=null)
                {
                    CompilationException(ex.Message + "\r\n<StackTrace>\r\n" + ex.StackTrace + "\r\n</StackTrace>\r\n" + ex.Source);
                }
            }
        }
        /// <summary>
        /// Evaluates the snippet using the ExpressionEngine
        /// </summary>
        /// <param name="item"></param>
        /// <param name="snippet"></param>
        public static void Evaluate(object item, string snippet)
        {
            try
            {
                if (!_CompileFailed)
                {

                    // Appends " ;" so the snippet ends as a statement, e.g. "x = 1" becomes "x = 1
                    // ;".
                    ExpressionEngine.Evaluate(snippet + " ;", item, CodeLanguage.CSharp);
                }
            }
            catch (Exception ex)
            {
                if (CompilationException != null)
                {
                    CompilationException(ex.Message + "\r\n<StackTrace>\r\n" + ex.StackTrace + "\r\n</StackTrace>\r\n" + ex.Source);
                }
                // Set after the event fires, so handlers still see the flag false.
                _CompileFailed = true;
            }
        }
    }
}
