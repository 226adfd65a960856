/*
 * Builds C# source for a class named CiRuleProcessor that derives from CiClassBaseService, with
 * one method per CiRule formula, then compiles it in memory and returns an instance. CreateCiClass
 * drives the work: each rule's formula is parsed by CiFormulaParser into a CiParsingElement tree,
 * and CreateMethodText walks that tree recursively to emit expression text. During that walk, the
 * helper types that Method elements need are collected in a shared list. Those types become
 * fields, are created in the generated constructor, and add their namespaces as using directives.
 * The compiler parameters are set once in the constructor and reused by every compile.
 */
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common.CaptureIntelligence;
using valreza.Learning.Domain.Entities.CI;
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text;
using Microsoft.CSharp;
using valreza.AF.Common.Logging;
using System.IO;
using valreza.AF.Common.IoC_Kernel;

namespace valreza.Learning.Core.Services.CaptureIntelligence
{
    public class ClassBuilder
    {
        #region Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(ClassBuilder));
        private readonly CiFormulaParser _parser = new CiFormulaParser();
        private CSharpCodeProvider codeProvider = new CSharpCodeProvider();
        /// <summary>
        /// Shared by every CompileClass call, so all generated classes get the same references and
        /// debug settings.
        /// </summary>
        private CompilerParameters compilterParameters = new CompilerParameters();
        #endregion

        #region Constructors
        /// <summary>
        /// Reference paths are resolved once here. The folder is RelativeSearchPath, falling back
        /// to BaseDirectory when that is empty. additionalAssemblies may be null, and its entries
        /// are added as given.
        /// </summary>
        public ClassBuilder(IEnumerable<string> additionalAssemblies, bool debug)
        {
            compilterParameters.GenerateInMemory = true;
            compilterParameters.GenerateExecutable = false;
            if (debug)
            {
                compilterParameters.IncludeDebugInformation = true;
                compilterParameters.TempFiles.KeepFiles = true;
            }

            compilterParameters.ReferencedAssemblies.Add("System.dll");
            compilterParameters.ReferencedAssemblies.Add("mscorlib.dll");
            compilterParameters.ReferencedAssemblies.Add("System.Data.dll");
            compilterParameters.ReferencedAssemblies.Add("System.Drawing.dll");
            compilterParameters.ReferencedAssemblies.Add("System.Xml.dll");
            String searchPath = AppDomain.CurrentDomain.RelativeSearchPath;
            if (string.IsNullOrEmpty(searchPath))
            {
                searchPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            // A non-empty AssemblyPath.Path overrides both AppDomain folders.
            if (!string.IsNullOrEmpty(AssemblyPath.Path)) searchPath = AssemblyPath.Path;
            _log.DebugFormat("RelativeSearchPath|BaseDirectory: {0}", searchPath);
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath,"valreza.Learning.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.Recognition.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.AF.Common.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.CaptureThis.Common.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.AF.Core.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.Learning.Domain.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.CaptureIntelligence.Services.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.Learning.Core.IServices.dll"));
            compilterParameters.ReferencedAssemblies.Add(Path.Combine(searchPath, "valreza.Learning.Core.ServiceBase.dll"));
            if (additionalAssemblies != null)
                foreach (var file in additionalAssemblies)
                {
                    compilterParameters.ReferencedAssemblies.Add(file);
                }
        }
        #endregion

        #region Methods



        #region Method Building
        /// <summary>
        /// Emitted as using directives at the top of every generated class. CreateCiClass adds a
        /// helper type's namespace only when it is not already listed here.
        /// </summary>
        public string[] usings = new string[]
        {
            "valreza.Learning.MainManagement",
            "System",
            "System.Collections.Generic",
            "valreza.Learning.CI",
            "valreza.Recognition",
            "valreza.Learning",
            "valreza.Learning.CI",
            "valreza.Learning.Domain.Entities.CI",
            "valreza.Learning.Domain.ValueObjects.Recognition",
            "valreza.CaptureIntelligence.Services.FormatProvider",
            "valreza.CaptureThis.Common.Recognition",
            "valreza.CaptureThis.Common.Recognition.LineItems",
            "valreza.Learning.Core.IServices",
            "valreza.Learning.Core.ServiceBase",
            "valreza.Learning.Domain.Entities.CI",
            "valreza.Learning.Domain.Entities.Profiles",
            "valreza.Learning.Domain.Entities.Recognition",
            "valreza.Learning.Domain.Entities.Suppliers",
            "valreza.Learning.Domain.ValueObjects.CI",
            "valreza.Learning.Domain.ValueObjects.Recognition",
            "valreza.CaptureIntelligence.Services"
        };
        public readonly string ClassEnd = "}";
        /// <summary>
        /// The template opens both the method body and a try block. CreateMethod closes the try,
        /// and MethodEnd adds a catch that rethrows and closes the method.
        /// </summary>
        public readonly string MethodStart = "public void ProcessCi{0}(RecognitionDocument document, CiRule ciRule) " + Environment.NewLine + "{" + Environment.NewLine + "try {";
        public readonly string MethodEnd = "catch " + Environment.NewLine + "{ throw; }" + Environment.NewLine + "}";
        /// <summary>
        /// The name CiRuleProcessor must match the constructor name in CreateConstruktor and the
        /// type lookup in CompileClass. No namespace is emitted, so the class lands in the global
        /// namespace.
        /// </summary>
        public string ClassStart = "public class CiRuleProcessor: CiClassBaseService\r\n            {";

        /// <summary>
        /// Output order is using directives and class header, constructor, helper fields, rule
        /// methods, then the closing brace. Fields are emitted after the methods are built because
        /// generating the methods is what fills classesToInstance.
        /// </summary>
        public CiClassBaseService CreateCiClass(List<CiRule> cirules)
        {
            List<Type> classesToInstance = new List<Type>();
            string methodText = "";
            foreach (var rule in cirules)
            {
                methodText += Environment.NewLine;
                methodText += CreateMethod(rule, classesToInstance);
            }
            string instanceText = "";
            List<string> additionalUsings = new List<string>();
            foreach (var type in classesToInstance)
            {
                instanceText += Environment.NewLine;
                // For a helper type Foo this emits "Foo foo =null;". The lower-cased name must
                // match the one CreateMethodText writes calls on and the one CreateConstruktor
                // assigns.
                instanceText += type.Name + " " + type.Name.ToLower() + " =null;";
                if (!usings.Contains(type.Namespace)) additionalUsings.Add(type.Namespace);

            }
            StringBuilder classBuilder = new StringBuilder();
            classBuilder.AppendLine(CreateClassStart(additionalUsings));
            classBuilder.AppendLine(CreateConstruktor(classesToInstance));
            classBuilder.AppendLine(instanceText);
            classBuilder.AppendLine(methodText);
            classBuilder.AppendLine(ClassEnd);

            var instance = CompileClass(classBuilder.ToString());
            return instance;
        }
        /// <summary>
        /// Each helper type is created with the processor itself as its constructor argument. With
        /// an empty list, instanciation stays null and concatenation yields "public
        /// CiRuleProcessor() {}".
        /// </summary>
        public string CreateConstruktor(List<Type> classesToInstance)
        {
            string instanciation = null;
            foreach (var type in classesToInstance)
            {
                instanciation += Environment.NewLine;
                instanciation += type.Name.ToLower() + " =new " + type.Name + "(this);";

            }
            string result = @"public CiRuleProcessor() {" + instanciation + "}";
            return result;
        }

        /// <summary>
        /// Compiler errors are only logged here and not thrown. The method still reads
        /// CompiledAssembly and creates the type, and any exception from that is logged and
        /// rethrown.
        /// </summary>
        private CiClassBaseService CompileClass(string classText)
        {
            try
            {
                var output = this.codeProvider.CompileAssemblyFromSource(this.compilterParameters, classText);

                foreach (var error in output.Errors)
                {
                    _log.Error(error);
                }
                // The bare class name is enough because the generated source declares no
                // namespace.
                var instanceType = output.CompiledAssembly.GetType("CiRuleProcessor");
                object instance = Activator.CreateInstance(instanceType);
                return (CiClassBaseService)instance;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                throw;
            }
        }

        #region Formulabuilding

        /// <summary>
        /// Writes the fixed usings first and then the extra ones, each on its own line, followed by
        /// the class header.
        /// </summary>
        private string CreateClassStart(IEnumerable<string> additionalUsings)
        {
            string result = "";
            foreach (string use in usings)
            {
                if (!string.IsNullOrEmpty(result)) result += Environment.NewLine;
                result += "using " + use + ";";
            }

            foreach (var use in additionalUsings)
            {
                if (!string.IsNullOrEmpty(result)) result += Environment.NewLine;
                result += "using " + use + ";";
            }
            result += Environment.NewLine;
            result += ClassStart;
            return result;
        }
        private string CreateMethodStart(CiRule ciRule)
        {
            // Replace is used rather than string.Format because the braces in the template would
            // make Format throw.
            string result = MethodStart.Replace("{0}", ciRule.Id.ToString());
            return result;
        }
        public string CreateMethod(CiRule ciRule, List<Type> classesToInstance)
        {
            // The second parser argument is always null here.
            var parsingElement = _parser.CreateParsingElements(ciRule.Formula, null);
            string methodStart = CreateMethodStart(ciRule);
            var methodText = CreateMethodText(parsingElement, "", classesToInstance);
            // For rule Id 7 whose formula yields "x", this gives "public void
            // ProcessCi7(RecognitionDocument document, CiRule ciRule) { try { x; } catch { throw;
            // } }", with line breaks between the parts.
            string result = methodStart + Environment.NewLine + methodText + ";" + Environment.NewLine+ "}"+ Environment.NewLine + MethodEnd;
            return result;
        }
        /// <summary>
        /// Recursive: an element first emits its own text, then its arguments' text, and a Method
        /// element is wrapped in parentheses. Commas separate arguments only under a Method. Under
        /// any other element, argument texts are joined directly, so operators and operands pass
        /// through as sequential tokens. existingText is prefixed to the result, and the recursive
        /// calls pass an empty string.
        /// </summary>
        public string CreateMethodText(CiParsingElement element, string existingText, List<Type> classesToInstance)
        {

            string result = "";
            switch (element.ElementType)
            {
                case ParsingElementType.RecognitionFieldId:
                    result += "base.GetRecognitionResultsForFieldId(" + element.DatabaseId + ")";
                    break;
                // RecognitionFieldName, Property and Any emit no text of their own, only whatever
                // their arguments produce.
                case ParsingElementType.RecognitionFieldName:
                    break;
                case ParsingElementType.Method:
                    // The declaring class is added to classesToInstance at most once, so the
                    // generated class gets a single field per helper type. Example: a method Sum
                    // declared on MathFunctions with arguments a and b emits
                    // "mathfunctions.Sum(a,b)".
                    var info = CiTypeManager.GetMethodInfo(element.Formula);
                    if (!classesToInstance.Contains(info.ClassType)) classesToInstance.Add(info.ClassType);
                    result += info.ClassType.Name.ToLower() + "." + element.Formula + "(";
                    break;
                case ParsingElementType.Property:
                    break;
                case ParsingElementType.Any:
                    break;
                case ParsingElementType.Table:
                    result += "base.GetTable(" + element.DatabaseId + ")";
                    break;
                case ParsingElementType.RecognitionFieldTypeId:
                    result += "base.GetRecognitionResultsForFieldTypeId(" + element.DatabaseId + ")";
                    break;
                default:
                    // An Unknown element of string type is emitted as a quoted literal. Every
                    // other unhandled element, such as a number or an operator, is copied raw into
                    // the source.
                    if (element.ElementType==ParsingElementType.Unknown&&element.ArgumentType == typeof(string)&&element.Formula!=null)
                    {
                        result += ToStringLiteral(element.Formula);
                    }
                    else
                    {
                        result += element.Formula;
                    }

                    break;

            }


            if (element.Arguments != null && element.Arguments.Count>0)
            {
                string args = "";
                for (int i = 0; i < element.Arguments.Count; i++)
                {
                    CiParsingElement arg = element.Arguments[i];
                    // The comma is written before every argument except the first, so no trailing
                    // comma is produced.
                    if (i > 0 && element.ElementType == ParsingElementType.Method) args += ",";
                    args += CreateMethodText(arg, "", classesToInstance);
                }
                result += args;
            }
            if (element.ElementType == ParsingElementType.Method)
            {
                result += ")";
            }

            return existingText + result;
        }

        /// <summary>
        /// The code provider renders the value as a C# string literal with escaping, so quotes or
        /// backslashes in a formula cannot break the generated source.
        /// </summary>
        private string ToStringLiteral(string value)
        {
            using (var writer = new StringWriter())
            {
                codeProvider.GenerateCodeFromExpression(new CodePrimitiveExpression(value), writer, new CodeGeneratorOptions());
                return writer.ToString();
            }
        }
        #endregion
        #endregion

        #endregion
    }
}
