using System.Collections.Generic;
using System.CodeDom;
using System.Windows.Forms;

internal static partial class _g3500
{
    /// <summary>
    /// Each of these dictionaries uses the default string comparer, so keys match ordinally and
    /// case-sensitively. Add throws on a duplicate or null key, while the indexer setter replaces
    /// an existing entry.
    /// </summary>
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3509 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3510 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> Copyright_LorriVik_g3511 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3512 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3513 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3514 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3515 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> Copyright_LorriVik_g3516 = new Dictionary<string, Copyright_LorriVik_g221>();
    /// <summary>
    /// Lists keep insertion order and accept duplicate strings, unlike the hash sets further down.
    /// </summary>
    private static readonly List<string> _g3517 = new List<string>();
    /// <summary>
    /// The element type is written both qualified and unqualified here, and both name the same
    /// nested type _g3535.
    /// </summary>
    private static readonly List<_g3500._g3535> _g3518 = new List<_g3535>();
    private static readonly List<string> _g3519 = new List<string>();
    private static readonly List<string> _g3520 = new List<string>();
    private static readonly List<string> Copyright_LorriVik_g3521 = new List<string>();
    private static readonly List<string> _g3522 = new List<string>();
    private static readonly List<string> _g3523 = new List<string>();
    /// <summary>
    /// HashSet.Add returns false instead of throwing when the string is already present, so
    /// membership can be recorded without a prior Contains check.
    /// </summary>
    private static readonly HashSet<string> _g3524 = new HashSet<string>();
    private static readonly HashSet<string> _g3525 = new HashSet<string>();
    private static readonly HashSet<string> Copyright_LorriVik_g3526 = new HashSet<string>();
    private static readonly HashSet<string> _g3527 = new HashSet<string>();
    private static readonly HashSet<string> _g3528 = new HashSet<string>();
    private static readonly HashSet<string> _g3529 = new HashSet<string>();
    /// <summary>
    /// These follow the same keying rules as the first dictionary group.
    /// </summary>
    private static readonly Dictionary<string, Copyright_LorriVik_g221> _g3530 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly Dictionary<string, Copyright_LorriVik_g221> Copyright_LorriVik_g3576 = new Dictionary<string, Copyright_LorriVik_g221>();
    private static readonly List<string> Copyright_LorriVik_g3586 = new List<string>();
    private static readonly List<string> _g3587 = new List<string>();
    private static readonly List<string> _g3588 = new List<string>();
    private static readonly List<string> _g3589 = new List<string>();
    private static readonly List<string> _g3590 = new List<string>();
    private static readonly List<string> Copyright_LorriVik_g3591 = new List<string>();
    private static readonly List<string> _g3592 = new List<string>();
    private static readonly List<string> _g3593 = new List<string>();
    private static readonly List<string> _g3594 = new List<string>();
    private static readonly List<string> _g3595 = new List<string>();
    private static readonly List<string> Copyright_LorriVik_g3596 = new List<string>();
    /// <summary>
    /// These follow the same keying rules as the dictionaries above, but their values are _g364.
    /// </summary>
    private static readonly Dictionary<string, _g364> Copyright_LorriVik_g3531 = new Dictionary<string, _g364>();
    private static readonly Dictionary<string, _g364> _g3532 = new Dictionary<string, _g364>();
    private static readonly Dictionary<string, _g364> _g3533 = new Dictionary<string, _g364>();
    private static readonly Dictionary<string, _g364> _g3534 = new Dictionary<string, _g364>();
    /// <summary>
    /// Has no initializer, so it starts as false.
    /// </summary>
    private static bool _g3539;
    /// <summary>
    /// Has no initializer, so as a static readonly field it can be assigned only in a static
    /// constructor of this class and is null otherwise.
    /// </summary>
    private static readonly char[] _g3604;
}
