using System;

namespace Xceed.SmartUI.Attributes
{
	/// <summary>
	/// Defines whether a virtual control can be activated when the SmartControl is in design mode.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited=true, AllowMultiple=false)]
	internal sealed class ActiveInDesignerAttribute : Attribute
	{
		#region Constructors and Finalizers

		public ActiveInDesignerAttribute(bool activeInDesigner)
		{
			m_activeInDesigner = activeInDesigner;
		}

		#endregion

		#region Properties

		public bool ActiveInDesigner
		{
			get
			{
				return m_activeInDesigner;
			}
		}

		#endregion

		#region Private Members

		private bool m_activeInDesigner = false;

		#endregion

		#region Public Static Readonly Members

		/// <summary>
		/// Shared instances for the two possible values; the flag is set only in the constructor,
		/// so one instance can be reused everywhere.
		/// </summary>
		public static readonly ActiveInDesignerAttribute Yes = new ActiveInDesignerAttribute(true);
		public static readonly ActiveInDesignerAttribute No = new ActiveInDesignerAttribute(false);

		#endregion
	}
}
