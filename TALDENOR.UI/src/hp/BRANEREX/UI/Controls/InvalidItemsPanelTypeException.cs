/*
 * An exception whose Message always states that ItemsPanel must implement
 * IDirectManipulationPanel, by overriding the property instead of passing text to the base
 * constructor.
 */
using System;

namespace hp.BRANEREX.UI.Controls
{
	public class InvalidItemsPanelTypeException : Exception
	{
		#region override ....Message ---------------------------
		public override string Message
		{
			get
			{
				return "ItemsPanel must implement IDirectManipulationPanel.";
			}
		}
		#endregion

		#region InvalidItemsPanelTypeException ()//----------
		public InvalidItemsPanelTypeException()
		{
		}
		#endregion
	}
}
