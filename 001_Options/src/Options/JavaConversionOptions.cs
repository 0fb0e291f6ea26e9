/*
 * Exposes Java conversion settings as static properties, each a thin wrapper that reads and writes
 * SettingsStore under its own private key. Getters pass the key and a built-in default to
 * SettingsStore, and setters pass the new value straight through without checking it. The class
 * keeps no state of its own, so every read goes back to SettingsStore and no call order is
 * required.
 */
#pragma warning disable CS8618
#pragma warning disable CS8625

namespace Options
{
    public static class JavaConversionOptions
    {
        /// <summary>
        /// Each key is the name a value is stored under; renaming a key leaves values saved under
        /// the old name unread by these properties.
        /// </summary>
        private const string GenerateOverloadsForOptionalParametersKey = "generate_overloads_for_optional_parameters";
        private const string UseTextBlocksKey = "use_text_blocks";
        private const string BitMaskUnsignedReferencesKey = "bit_mask_unsigned_references";
        private const string UnsignedTypesToNextLargerSignedTypeKey = "unsigned_types_to_next_larger_signed_type";
        private const string FunctionalInterfaceAnnotationKey = "functional_interface_annotation";
        private const string GenericTypeInferenceKey = "generic_type_inference";
        private const string FilePerTypeKey = "file_per_type";
        private const string BaseOutputFolderStructureOnPackageStructureKey = "base_output_folder_structure_on_package_structure";
        private const string LowercasePackageNamesKey = "lowercase_package_names";
        private const string PackageNameIfNoNamespaceKey = "package_name_if_no_namespace";

        #region Public Properties

        /// <summary>
        /// The getter's default argument is true, as it is for UseTextBlocks,
        /// FunctionalInterfaceAnnotation, FilePerType, BaseOutputFolderStructureOnPackageStructure
        /// and LowercasePackageNames.
        /// </summary>
        public static bool GenerateOverloadsForOptionalParameters
        {
            get
            {
                return SettingsStore.GetBool(GenerateOverloadsForOptionalParametersKey, true);
            }

            set
            {
                SettingsStore.SetBool(GenerateOverloadsForOptionalParametersKey, value);
            }
        }

        public static bool UseTextBlocks
        {
            get
            {
                return SettingsStore.GetBool(UseTextBlocksKey, true);
            }

            set
            {
                SettingsStore.SetBool(UseTextBlocksKey, value);
            }
        }

        /// <summary>
        /// Defaults to false; it and UnsignedTypesToNextLargerSignedType use separate keys, so
        /// nothing here stops both being set to true together.
        /// </summary>
        public static bool BitMaskUnsignedReferences
        {
            get
            {
                return SettingsStore.GetBool(BitMaskUnsignedReferencesKey, false);
            }

            set
            {
                SettingsStore.SetBool(BitMaskUnsignedReferencesKey, value);
            }
        }

        public static bool UnsignedTypesToNextLargerSignedType
        {
            get
            {
                return SettingsStore.GetBool(UnsignedTypesToNextLargerSignedTypeKey, false);
            }

            set
            {
                SettingsStore.SetBool(UnsignedTypesToNextLargerSignedTypeKey, value);
            }
        }

        public static bool FunctionalInterfaceAnnotation
        {
            get
            {
                return SettingsStore.GetBool(FunctionalInterfaceAnnotationKey, true);
            }

            set
            {
                SettingsStore.SetBool(FunctionalInterfaceAnnotationKey, value);
            }
        }

        /// <summary>
        /// Defaults to false, the only option besides the two unsigned-type ones that does so.
        /// </summary>
        public static bool GenericTypeInference
        {
            get
            {
                return SettingsStore.GetBool(GenericTypeInferenceKey, false);
            }

            set
            {
                SettingsStore.SetBool(GenericTypeInferenceKey, value);
            }
        }

        public static bool FilePerType
        {
            get
            {
                return SettingsStore.GetBool(FilePerTypeKey, true);
            }

            set
            {
                SettingsStore.SetBool(FilePerTypeKey, value);
            }
        }

        /// <summary>
        /// Stored independently of FilePerType; setting one never changes the other here.
        /// </summary>
        public static bool BaseOutputFolderStructureOnPackageStructure
        {
            get
            {
                return SettingsStore.GetBool(BaseOutputFolderStructureOnPackageStructureKey, true);
            }

            set
            {
                SettingsStore.SetBool(BaseOutputFolderStructureOnPackageStructureKey, value);
            }
        }

        /// <summary>
        /// Read with default true; nothing in this class applies the lowercasing itself, it only
        /// stores the flag.
        /// </summary>
        public static bool LowercasePackageNames
        {
            get
            {
                return SettingsStore.GetBool(LowercasePackageNamesKey, true);
            }

            set
            {
                SettingsStore.SetBool(LowercasePackageNamesKey, value);
            }
        }

        /// <summary>
        /// The only string-valued option here, read with GetString; the setter stores whatever it
        /// is given, with no check that it forms a valid package name.
        /// </summary>
        public static string PackageNameIfNoNamespace
        {
            get
            {
                return SettingsStore.GetString(PackageNameIfNoNamespaceKey, "");
            }

            set
            {
                SettingsStore.SetString(PackageNameIfNoNamespaceKey, value);
            }
        }
        #endregion
    }
}
