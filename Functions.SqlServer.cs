using System.CodeDom;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

public static partial class Functions
{
}
