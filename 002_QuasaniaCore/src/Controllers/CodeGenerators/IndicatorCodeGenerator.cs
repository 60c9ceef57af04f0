using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace Quasania.Core.Controllers.CodeGenerators
{
    /// <summary>
    /// Writes the wrappers of one indicator that ProjectBuilder appends to the indicator's file: a
    /// partial Indicator with the method that makes the indicator on an input and sets its
    /// parameters, and its overload on the indicator's own Input, and a partial Strategy whose two
    /// methods hand the strategy's context to its helper indicator and make the indicator there.
    /// The parameters are the given properties, under their own names and types, followed by
    /// <c>ScriptOptions Options = null</c>; a type nested in the indicator is qualified by its name.
    /// </summary>
    public class IndicatorCodeGenerator
    {
        #region Fields

        private readonly string _className;
        private readonly List<PropertyDeclarationSyntax> _properties;
        private readonly StringBuilder _code = new StringBuilder();

        #endregion

        #region Constructor

        public IndicatorCodeGenerator(string className, List<PropertyDeclarationSyntax> properties)
        {
            _className = className;
            _properties = properties;
        }

        #endregion

        #region Methods

        public void Build()
        {
            string parameters = string.Concat(_properties.Select(p => $"{TypeName(p)} {p.Identifier.Text}, "));
            string arguments = string.Concat(_properties.Select(p => p.Identifier.Text + ", "));
            string withInput = $"public {_className} {_className}(ISeries<double> Input, {parameters}ScriptOptions Options = null)";
            string withoutInput = $"public {_className} {_className}({parameters}ScriptOptions Options = null)";
            string call = $"_indicator.{_className}(Input, {arguments}Options);";

            _code.Clear();
            _code.AppendLine("namespace Quasania.Custom.Indicators");
            _code.AppendLine("{");
            _code.AppendLine("    public partial class Indicator");
            _code.AppendLine("    {");
            _code.AppendLine($"        {withInput}");
            _code.AppendLine("        {");
            _code.AppendLine($"            return AddIndicator(new {_className}(), Input, Options, indicator =>");
            _code.AppendLine("            {");
            foreach (PropertyDeclarationSyntax property in _properties)
            {
                _code.AppendLine($"                indicator.{property.Identifier.Text} = {property.Identifier.Text};");
            }
            _code.AppendLine("            });");
            _code.AppendLine("        }");
            _code.AppendLine();
            _code.AppendLine($"        {withoutInput}");
            _code.AppendLine("        {");
            _code.AppendLine($"            return {_className}(Input, {arguments}Options);");
            _code.AppendLine("        }");
            _code.AppendLine("    }");
            _code.AppendLine("}");
            _code.AppendLine();
            _code.AppendLine("namespace Quasania.Custom.Strategies");
            _code.AppendLine("{");
            _code.AppendLine("    public partial class Strategy");
            _code.AppendLine("    {");
            foreach (string signature in new[] { withInput, withoutInput })
            {
                if (signature == withoutInput)
                {
                    _code.AppendLine();
                }
                _code.AppendLine($"        {signature}");
                _code.AppendLine("        {");
                _code.AppendLine("            _indicator.SetDataCalcContext(GetDataCalcContext());");
                _code.AppendLine($"            return {call}");
                _code.AppendLine("        }");
            }
            _code.AppendLine("    }");
            _code.AppendLine("}");
        }

        public string Generate()
        {
            return _code.ToString();
        }

        /// <summary>
        /// The property's type as written; a type declared inside the indicator (ADXSuit.MyView) gets
        /// the indicator's name in front, since the wrappers stand outside it.
        /// </summary>
        private string TypeName(PropertyDeclarationSyntax property)
        {
            string type = property.Type.ToString();
            bool nested = property.Parent is TypeDeclarationSyntax owner
                && owner.Members.OfType<BaseTypeDeclarationSyntax>().Any(m => m.Identifier.Text == type);
            return nested ? $"{_className}.{type}" : type;
        }

        #endregion
    }
}
