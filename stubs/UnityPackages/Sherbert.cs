// Stand-in for the Sherbert.Framework.Generic package: a using directive in the scripts names
// it; they call none of its members.
namespace Sherbert.Framework.Generic
{
    internal static class Unused { }
}
