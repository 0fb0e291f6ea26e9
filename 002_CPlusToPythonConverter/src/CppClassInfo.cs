/// <summary>
/// Holds a declared type's data, all of it handed to the base constructor, plus a Details object
/// built from base values and a Property string set afterwards.
/// </summary>
internal sealed class CppClassInfo : _g2545
    {
        public Copyright_Dorbevo_Software_Solutions_g3896 Details { get; private set; }
        public string Property { get; private set; }

        public CppClassInfo(string keyword, string name, string qualifiedName, bool isTemplate, bool hasParamPack, bool isNested, bool hasIndexer, string subClassedBy, Copyright_Dorbevo_Software_Solutions_g2251 inheritedType, string templateArguments) : base(isTemplate, hasParamPack, isNested, hasIndexer, subClassedBy, templateArguments, keyword, qualifiedName, name, inheritedType)
        {
            _g2544();
        }

        /// <summary>
        /// Hides the base clone member. The cast throws InvalidCastException if the base copy is
        /// not a CppClassInfo.
        /// </summary>
        public new CppClassInfo Clone => (CppClassInfo)base._g158;

        public void SetProperty(string property)
        {
            Property = property;
        }

        protected override void _g2544()
        {
            // Runs from the constructor, so Details reflects these base values as they stood then.
            // Later changes to them leave Details stale until this runs again.
            Details = new Copyright_Dorbevo_Software_Solutions_g3896(_g279, Copyright_Dorbevo_Software_Solutions_g281, _g280, _g2549);
        }
    }
