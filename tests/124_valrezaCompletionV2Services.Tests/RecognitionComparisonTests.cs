/*
 * Checks that a recognized field with text "42" and internal int value 42 compares equal to the
 * completed text "42".
 */
using System.Collections.Generic;
using valreza.CompletionV2.Services;
using valreza.Workflow.Core;
using Xunit;

namespace valreza.CompletionV2.Services.Tests
{
    public class RecognitionComparisonTests
    {
        [Fact]
        public void RecognizedNumberEqualsTheSameCompletedText()
        {
            var recognized = new Dictionary<string, DocumentField>
            {
                ["Menge"] = new DocumentField(0, "Menge", "Quantity") { Text = "42", InternalValue = 42 }
            };

            Assert.True(new RecognitionAndCompletionChecker().AreEqual(new Dictionary<string, string> { ["Menge"] = "42" }, recognized));
        }
    }
}
