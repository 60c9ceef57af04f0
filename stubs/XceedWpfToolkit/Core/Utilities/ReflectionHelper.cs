// Stand-in for the Extended WPF Toolkit type of the same name, written from its callers in this
// tree (005_XceedWpfToolkit: StyleableWindow); not the library's code.
using System;
using System.Linq.Expressions;

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
  internal static class ReflectionHelper
  {
    /// <summary>
    /// The name of the property or field that the expression reads, e.g. "Width" for
    /// () =&gt; window.Width.
    /// </summary>
    public static string GetPropertyOrFieldName<TMember>( Expression<Func<TMember>> expression )
    {
      if( expression == null )
        throw new ArgumentNullException( nameof( expression ) );

      Expression body = expression.Body;
      var unary = body as UnaryExpression;
      if( unary != null && unary.NodeType == ExpressionType.Convert )
      {
        body = unary.Operand;
      }

      var member = body as MemberExpression;
      if( member == null )
        throw new ArgumentException( "The expression must read a property or a field.", nameof( expression ) );

      return member.Member.Name;
    }
  }
}
