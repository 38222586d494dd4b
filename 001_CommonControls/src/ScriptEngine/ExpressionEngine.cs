using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;

namespace CommonControls.ScriptEngine
{
    /// <summary>
    /// Compiles a snippet into a method that receives the item (late bound, so the snippet can use
    /// its members by name) and runs it. Compiled assemblies are kept in the AssemblyCache by
    /// language and code, so a snippet is compiled once.
    /// </summary>
    public class ExpressionEngine
    {
        private const string CSharpTemplate = "public static class Snippet {{ public static void Run(dynamic item) {{ {0} }} }}";
        private const string VBNetTemplate = "Public Module Snippet\r\nPublic Sub Run(ByVal item As Object)\r\n{0}\r\nEnd Sub\r\nEnd Module";

        /// <summary>
        /// Runs the snippet on the item; throws with the compiler's messages if it does not compile
        /// </summary>
        public static void Evaluate(string code, object item, CodeLanguage language)
        {
            string key = language + ":" + code;
            if (!AssemblyCache.ContainsKey(key))
            {
                AssemblyCache.Add(Compile(code, item, language), key);
            }
            try
            {
                AssemblyCache.GetAssembly(key).GetType("Snippet").GetMethod("Run").Invoke(null, new object[] { item });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        private static Assembly Compile(string code, object item, CodeLanguage language)
        {
            CodeDomProvider provider = CodeDomProvider.CreateProvider(language == CodeLanguage.CSharp ? "CSharp" : "VisualBasic");
            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = true;
            parameters.ReferencedAssemblies.AddRange(new string[] { "System.dll", "System.Core.dll", "Microsoft.CSharp.dll" });
            // The item's own assembly, so the snippet can name its types
            if (item != null && item.GetType().Assembly != typeof(object).Assembly)
            {
                parameters.ReferencedAssemblies.Add(item.GetType().Assembly.Location);
            }

            string template = language == CodeLanguage.CSharp ? CSharpTemplate : VBNetTemplate;
            CompilerResults results = provider.CompileAssemblyFromSource(parameters, string.Format(template, code));
            if (results.Errors.HasErrors)
            {
                StringBuilder message = new StringBuilder();
                foreach (CompilerError error in results.Errors)
                {
                    message.AppendLine(error.ToString());
                }
                throw new Exception(message.ToString());
            }
            return results.CompiledAssembly;
        }
    }
}
