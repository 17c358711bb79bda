namespace ZalveLor.Converters
{
    /// <summary>
    /// Static access point for shared converter instances, so XAML can reference them with x:Static
    /// instead of declaring one per resource dictionary.
    /// </summary>
    public sealed class StaticConverter
    {
        /// <summary>
        /// Converts a boolean value to a visible or collapsed value
        /// </summary>
        public static System.Windows.Controls.BooleanToVisibilityConverter BooleanToVisibilityConverter
        {
            // Every getter returns the Singleton instance for its type, so repeated bindings share
            // one converter object and the converters must hold no per-binding state.
            get { return Mcl.Core.Utils.Singleton<System.Windows.Controls.BooleanToVisibilityConverter>.Instance; }
        }

        /// <summary>
        /// Converts a boolean value to a collapsed or visible value
        /// </summary>
        public static BoolToCollapsedValueConverter BooleanToCollapsedValueConverter
        {
            get { return Mcl.Core.Utils.Singleton<BoolToCollapsedValueConverter>.Instance; }
        }

        /// <summary>
        /// Converts a boolean value by returning true when given false and false when given true
        /// </summary>
        public static TrueToFalseConverter TrueToFalseConverter
        {
            // Useful for binding IsEnabled or similar flags to the opposite of a view-model
            // boolean without adding an inverse property.
            get { return Mcl.Core.Utils.Singleton<TrueToFalseConverter>.Instance; }
        }

        /// <summary>
        /// Converts a (null | emptystring) value to collapsed and non-empty value to visible
        /// </summary>
        public static NullOrEmptyToCollapsedValueConverter NullOrEmptyToCollapsedValueConverter
        {
            // Treats an empty string the same as null, unlike NullToCollapsedValueConverter, which
            // shows the element for an empty string.
            get { return Mcl.Core.Utils.Singleton<NullOrEmptyToCollapsedValueConverter>.Instance; }
        }


        /// <summary>
        /// Converts a null values to collapsed and non-null value to visible
        /// </summary>
        public static NullToCollapsedValueConverter NullToCollapsedValueConverter
        {
            get { return Mcl.Core.Utils.Singleton<NullToCollapsedValueConverter>.Instance; }
        }


        /// <summary>
        /// Converts a null values to visible and non-null value to collapsed
        /// </summary>
        public static NullToVisibleValueConverter NullToVisibleValueConverter
        {
            // Mirror of NullToCollapsedValueConverter; pair the two to swap between a placeholder
            // and content on the same bound value.
            get { return Mcl.Core.Utils.Singleton<NullToVisibleValueConverter>.Instance; }
        }

        /// <summary>
        /// Converts a visible to collapsed
        /// </summary>
        public static VisibleToCollapsedConverter VisibleToCollapsedConverter
        {
            get { return Mcl.Core.Utils.Singleton<VisibleToCollapsedConverter>.Instance; }
        }
    }
}
