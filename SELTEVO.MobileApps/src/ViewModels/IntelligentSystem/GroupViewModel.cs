/*
 * Wraps a Group to show its caption and a value taken from whichever typed field is present.
 */
using ApiClasses.Piramida;

namespace SELTEVO.MobileApps.ViewModels.IntelligentSystem
{
	public class GroupViewModel
	{
		Group model;

		public string Caption => model.caption;

		/// <summary>
		/// The first field with a value wins, checked in the order boolean, DateTime, float, int,
		/// then the string. For example, when both asFloat and asInt are set, the float is shown.
		/// Non-string values use ToString with the current culture.
		/// </summary>
		public string Value => model.variantValue.asBoolean.HasValue ?
			model.variantValue.asBoolean.Value.ToString()
			 : model.variantValue.asDateTime.HasValue ?
			model.variantValue.asDateTime.Value.ToString()
		: model.variantValue.asFloat.HasValue ?
			model.variantValue.asFloat.Value.ToString()
			: model.variantValue.asInt.HasValue ?
			model.variantValue.asInt.Value.ToString()
			: model.variantValue.asString;

		public GroupViewModel(Group model)
		{
			this.model = model;
		}
	}
}
