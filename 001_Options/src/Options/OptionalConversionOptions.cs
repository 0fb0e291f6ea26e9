/*
 * Exposes one boolean conversion setting through SettingsStore; the getter passes true as its
 * default and the setter writes the value unchanged.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625

namespace Options {

    public static class OptionalConversionOptions {

        /// <summary>
        /// Unlike the other option keys, this key contains a dot.
        /// </summary>
        private const string ConvertStdOptionalToWrapperTypesKey = "convert_std.optional_to_wrapper_types";

        #region Public Properties

        public static bool ConvertStdOptionalToWrapperTypes {
            get {
                return SettingsStore.GetBool(ConvertStdOptionalToWrapperTypesKey, true);
            }

            set {
                SettingsStore.SetBool(ConvertStdOptionalToWrapperTypesKey, value);
            }
        }
        #endregion
    }
}
