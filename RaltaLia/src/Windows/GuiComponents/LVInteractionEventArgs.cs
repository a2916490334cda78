/*
 * Event data for a mouse interaction: it carries the string id of the object involved, which mouse
 * button was used and which kind of mouse event occurred. The constructor sets all three values,
 * and each can be read or replaced through its property.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// Event data describing a mouse interaction with an object.
	/// </summary>
	internal class LVInteractionEventArgs : EventArgs
	{
		protected string mObjectId;
		protected MouseButton mButton;
		protected MouseEvent mEvent;

		public LVInteractionEventArgs( string id, MouseButton button, MouseEvent buttonevent )
		{
			mObjectId = id;
			mButton = button;
			mEvent = buttonevent;
		}
		
		[ComVisible(true)]
		public string ID
		{
			get { return mObjectId; }
			set { mObjectId = value; }
		}

		
		[ComVisible(true)]
		public MouseButton Button
		{
			get { return mButton; }
			set { mButton = value; }
		}

		[ComVisible(true)]
		public MouseEvent Event
		{
			get { return mEvent; }
			set { mEvent = value; }
		}
	}
}
