using System.Collections.Generic;
using CommonControls.ScriptEngine;
using Xunit;

namespace CommonControls.Tests
{
    public class Beam
    {
        public string Name { get; set; }
        public double Length { get; set; }
    }

    public class ScriptEngineTests
    {
        public ScriptEngineTests()
        {
            ScriptEngineHelper.ResetCompilationFailed();
        }

        [Fact]
        public void Evaluate_RunsSnippetOnItem()
        {
            Beam beam = new Beam { Name = "B1", Length = 3.5 };
            ScriptEngineHelper.Evaluate(beam, "item.Length = item.Length * 2; item.Name += \"x\"");
            Assert.Equal(7.0, beam.Length);
            Assert.Equal("B1x", beam.Name);
        }

        [Fact]
        public void SnippetThatDoesNotCompile_RaisesEvent_AndLaterSnippetsAreSkippedUntilReset()
        {
            List<string> messages = new List<string>();
            ScriptEngineHelper.CompilationExceptionDelegate handler = messages.Add;
            ScriptEngineHelper.CompilationException += handler;
            try
            {
                ScriptEngineHelper.ForceCompile("item.Length = ");
                Beam beam = new Beam { Length = 2 };
                ScriptEngineHelper.Evaluate(beam, "item.Length = 5");
                Assert.Equal(2.0, beam.Length);

                ScriptEngineHelper.ResetCompilationFailed();
                ScriptEngineHelper.Evaluate(beam, "item.Length = 5");
                Assert.Equal(5.0, beam.Length);
            }
            finally
            {
                ScriptEngineHelper.CompilationException -= handler;
            }
            Assert.Single(messages);
            Assert.Contains("CS1525", messages[0]);
        }
    }
}
