namespace ZendeTro.OutlookPanes.Design {
    using System.ComponentModel;
    using System.Collections;
    using System.Globalization;

	/// <summary>
	/// Type converter for <see cref="IconTrayOptions" />.
	/// </summary>
	internal class IconTrayOptionsTypeConverter: ExpandableObjectConverter {
		/// <summary>
		/// Converts the specified value object to another type. The most common types to convert are to and from a string object.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo" />. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="Object" /> to convert.</param>
		/// <param name="destinationType">The <see cref="Type" /> to convert the value parameter to.</param>
		/// <returns>An <see cref="Object" /> that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType) {
			// Every IconTrayOptions shows the same fixed text in the property grid, whatever its
			// values.
			if( destinationType == typeof(System.String) && value is IconTrayOptions ){
				return "(Icontray options)";
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
        /// <summary>
        /// Indicates whether changing a value on this object requires a call to the CreateInstance method to create a new value, using the specified context.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <returns> true if changing a property on this object requires a call to CreateInstance to create a new value; otherwise, false.</returns>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) {
			// Returning true makes the designer rebuild the whole object through CreateInstance
			// after each sub-property edit, instead of setting the property on the existing
			// instance.
			return true;
		}
        /// <summary>
        /// Creates an instance of the type that this <see cref="TypeConverter" /> is associated with, using the specified context, given a set of property values for the object.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="propertyValues">An IDictionary of new property values.</param>
        /// <returns>A new <see cref="IconTrayOptions" /> built from the given property values.</returns>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues) {
			// Any property not copied below keeps its IconTrayOptions default on the new instance,
			// so an edit to such a property is lost when the object is rebuilt.
			IconTrayOptions iconTrayOptions = new IconTrayOptions();

			// The keys are the property names exposed by GetProperties. A missing key yields null,
			// and unboxing null to bool or Color throws, so every property listed in GetProperties
			// must be present here.
			iconTrayOptions.EnablePopupMenu = (bool) propertyValues["EnablePopupMenu"];
			iconTrayOptions.ShowHints = (bool) propertyValues["ShowHints"];
			iconTrayOptions.ShowOptionsMenuItem = (bool) propertyValues["ShowOptionsMenuItem"];
			iconTrayOptions.AddOrRemoveButtonsMenuitemText = (string) propertyValues["AddOrRemoveButtonsMenuitemText"];
			iconTrayOptions.ShowFewerButtonsMenuitemText = (string) propertyValues["ShowFewerButtonsMenuitemText"];
			iconTrayOptions.ShowMoreButtonsMenuitemText = (string) propertyValues["ShowMoreButtonsMenuitemText"];
			iconTrayOptions.ConfigureButtonsHintText = (string) propertyValues["ConfigureButtonsHintText"];
			iconTrayOptions.NavigationPaneOptionsMenuitemText = (string) propertyValues["NavigationPaneOptionsMenuitemText"];
			iconTrayOptions.HighlightColor = (System.Drawing.Color) propertyValues["HighlightColor"];
			iconTrayOptions.SelectedColor = (System.Drawing.Color) propertyValues["SelectedColor"];

			return iconTrayOptions;
		}

		/// <summary>
		/// Indicates whether this object supports properties, using the specified context.
		/// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <returns>Always true.</returns>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <summary>
		/// Returns a collection of properties for the type of array specified by the value parameter, using the specified context and attributes.
		/// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="value">An Object that specifies the type of array for which to get properties.</param>
        /// <param name="attributes">
        /// An array of type Attribute that is used as a filter.
        /// </param>
        /// <returns>A PropertyDescriptorCollection with the properties that are exposed for this data type, or a null reference (Nothing in Visual Basic) if there are no properties.</returns>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes) {
			string[] order = new string[] { "EnablePopupMenu", "ShowHints" , "ShowOptionsMenuItem", 
											  "AddOrRemoveButtonsMenuitemText", "ShowFewerButtonsMenuitemText", 
											  "ShowMoreButtonsMenuitemText", "ConfigureButtonsHintText", 
											  "NavigationPaneOptionsMenuitemText", "HighlightColor", "SelectedColor"};
			// The descriptors come from the type, not from the value, so the same set is returned
			// for every instance, filtered by the given attributes.
			PropertyDescriptorCollection propertyDescriptors = TypeDescriptor.GetProperties(typeof(IconTrayOptions), attributes);
			// Sort places the listed names first in this order. Any other properties follow in the
			// default order.
			return propertyDescriptors.Sort(order);
		}
	}
}
