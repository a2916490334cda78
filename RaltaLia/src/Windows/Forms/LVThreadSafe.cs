using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms {
	/// <summary>
	/// RaltaLia Thread Safe class.
	/// </summary>
	internal class LVThreadSafe	{

		#region Delegates

		/// <summary>
		/// Each delegate matches the signature of the method below that uses it, so a call from a
		/// worker thread can post the same method back to the UI thread.
		/// </summary>
		delegate void ControlCallback(Control control);
		delegate void ControlColorCallback(Control control, Color color);
		delegate void ControlObjectCallback(Control control, object property);
		delegate void ControlSelectedObjectCallback(PropertyGrid control, object selectedObject);
		delegate void FormCallback(Form form);
		delegate object GetObjectControlCallback(Control control);
		delegate Point GetPointControlCallback(Control control);
		delegate object GetPropertyCallback(object o, string property);
		delegate void SetPropertyCallback(object o, string property, object val);
		delegate void SetPropertyFromResKeyDelegate(Control control, Type strings, string[] keys, string[] separators, string property, object index);
		delegate void ToolTipControlTextCallback(ToolTip toolTip, Control control, string text);
		
		#endregion

		#region LVThreadSafe Methods

		/// <summary>
		/// Sets text of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose text is set.</param>
		/// <param name="newText">New text.</param>
		[ComVisible(true)]
		public static void SetText(Control control, object newText) {
			// check whether control is valid or not
			if(control == null) return;
			// BeginInvoke returns at once and the text is set later on the UI thread, so a read
			// straight after this may still see the old text. newText must be a string or null;
			// any other type fails the cast and, like every other error here, is swallowed with
			// the control left unchanged.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlObjectCallback back = new ControlObjectCallback(LVThreadSafe.SetText);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, newText});
				} else {
					// set text
					control.Text = (string)newText;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Gets text of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose text is retrieved.</param>
		/// <returns>The text in control.</returns>
		[ComVisible(true)]
		public static string GetText(Control control) {
			// check whether control is valid or not
			if(control == null) return "";
			// Reads from another thread block until the UI thread has run the delegate, so the
			// caller waits on the message loop of the control's thread.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					GetObjectControlCallback back = new GetObjectControlCallback(LVThreadSafe.GetText);
					// begin to invoke
					IAsyncResult aResult = control.BeginInvoke(back, new object[]{control});
					// The posted call re-enters GetText on the UI thread, where InvokeRequired is
					// false, and EndInvoke hands back its result.
					return (string)control.EndInvoke(aResult);
				}
				// return text
				return control.Text;
			} catch(Exception) {
				// Failure yields an empty string, which callers cannot tell apart from a control
				// whose text is empty.
				return "";
			}
		}

		/// <summary>
		/// Gets control's location.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose location is retrieved.</param>
		/// <returns>Position of control.</returns>
		[ComVisible(true)]
		public static Point GetLocation(Control control) {
			// check whether the control is valid or not
			if(control == null) return Point.Empty;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new delegate
					GetPointControlCallback back = new GetPointControlCallback(LVThreadSafe.GetLocation);
					// begin to invoke
					IAsyncResult aResult = control.BeginInvoke(back, new object[]{control});
					// The boxed Point from the UI thread is unboxed here; on failure the caller
					// gets Point.Empty, the same as a control at the origin.
					return (Point)control.EndInvoke(aResult);
				}
				// return location
				return control.Location;
			} catch(Exception) {
				return Point.Empty;
			}
		}

		/// <summary>
		/// Gets font of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose font is retrieved.</param>
		/// <returns>Font of control.</returns>
		[ComVisible(true)]
		public static Font GetFont(Control control) {
			// check whether there is a valid control
			if(control == null) return null;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					GetObjectControlCallback back = new GetObjectControlCallback(LVThreadSafe.GetFont);
					// begin to invoke
					IAsyncResult aResult = control.BeginInvoke(back, new object[]{control});
					// A null result means either a null control or a failed call.
					return (Font)control.EndInvoke(aResult);
				}
				// return font
				return control.Font;
			} catch(Exception) {
				return null;
			}
		}

		/// <summary>
		/// Sets visiblility of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose visibility is set.</param>
		/// <param name="visible">Visibility of control.</param>
		[ComVisible(true)]
		public static void SetVisible(Control control, object visible) {
			// check whether control is valid or not
			if(control == null) return;
			// visible must be a boxed bool; null or any other type throws on the cast and the
			// exception is swallowed.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlObjectCallback back = new ControlObjectCallback(LVThreadSafe.SetVisible);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, visible});
				} else {
					// set visible
					control.Visible = (bool)visible;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets mode(enable or disable) of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose enability is set.</param>
		/// <param name="enable">Enability of control.</param>
		[ComVisible(true)]
		public static void SetEnable(Control control, object enable) {
			// check whether control is valid or not
			if(control == null) return;
			// enable must be a boxed bool, as in SetVisible.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlObjectCallback back = new ControlObjectCallback(LVThreadSafe.SetEnable);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, enable});
				} else {
					// set mode
					control.Enabled = (bool)enable;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets foreground color of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose foreground color is set.</param>
		/// <param name="color">Color of foreground.</param>
		[ComVisible(true)]
		public static void SetForeColor(Control control, Color color) {
			// check whether control is valid or not
			if(control == null) return;
			// Color is a value type, so the boxed copy posted here is what the UI thread applies.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlColorCallback back = new ControlColorCallback(LVThreadSafe.SetForeColor);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, color});
				} else {
					// set fore color
					control.ForeColor = color;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets background color of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose background color is set.</param>
		/// <param name="color">Color of background.</param>
		[ComVisible(true)]
		public static void SetBackColor(Control control, Color color) {
			// check whether control is valid or not
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlColorCallback back = new ControlColorCallback(LVThreadSafe.SetBackColor);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, color});
				} else {
					// set back color
					control.BackColor = color;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets ToolTip text of control.
		/// Thread safe.
		/// </summary>
		/// <param name="toolTip">ToolTip to be set</param>
		/// <param name="control">Control whose tooltip text is set.</param>
		/// <param name="text">Tooltip text.</param>
		[ComVisible(true)]
		public static void SetToolTip(ToolTip toolTip, Control control, string text) {
			// check whether control and tootip are valid or not
			if(control == null || toolTip == null) return;
			// Only the control is asked about InvokeRequired; the tooltip is then updated on that
			// control's thread.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ToolTipControlTextCallback back = new ToolTipControlTextCallback(LVThreadSafe.SetToolTip);
					// begin to invoke
					control.BeginInvoke(back, new object[]{toolTip, control, text});
				} else {
					// set tooltip
					toolTip.SetToolTip(control, text);
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Refreshes control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control to be refreshed.</param>
		[ComVisible(true)]
		public static void Refresh(Control control) {
			// check whether there is a valid control
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlCallback back = new ControlCallback(LVThreadSafe.Refresh);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control});
					// The return stops the refresh from also running on the calling thread once
					// the call has been posted.
					return;
				}
				// refresh
				control.Refresh();
			} catch(Exception) { }
		}

		/// <summary>
		/// Shows control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control to be shown.</param>
		[ComVisible(true)]
		public static void Show(Control control) {
			// check whether there is a valid control
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlCallback back = new ControlCallback(LVThreadSafe.Show);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control});
					// Same early return as Refresh: the posted call does the work.
					return;
				}
				// show
				control.Show();
			} catch(Exception) { }
		}

		/// <summary>
		/// Hides control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control to be hidden.</param>
		[ComVisible(true)]
		public static void Hide(Control control) {
			// check whether there is a valid control
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlCallback back = new ControlCallback(LVThreadSafe.Hide);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control});
					return;
				}
				// hide
				control.Hide();
			} catch(Exception) { }
		}
		
		/// <summary>
		/// Closes form.
		/// Thread safe.
		/// </summary>
		/// <param name="form">Form to be closed.</param>
		[ComVisible(true)]
		public static void Close(Form form) {
			// check whether there is a valid form
			if(form == null) return;
			// Close is posted without waiting, so the form may still be open when this returns.
			try {
				// check for invoke required
				if(form.InvokeRequired) {
					// create a new form callback object
					FormCallback back = new FormCallback(LVThreadSafe.Close);
					// begin to invoke
					form.BeginInvoke(back, new object[]{form});
				} else {
					// close
					form.Close();
				}
			} catch(Exception) { }
		}

		
		/// <summary>
		/// Sets SelectedObject of PropertyGrid.
		/// Thread safe.
		/// </summary>
		/// <param name="control">PropertyGrid whose SelectedObject is set</param>
		/// <param name="selectedObject">Value to be assigned to SelectedObject</param>
		[ComVisible(true)]
		public static void SelectObject(PropertyGrid control, object selectedObject) {
			// check whether control is valid or not
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlSelectedObjectCallback back = new ControlSelectedObjectCallback(LVThreadSafe.SelectObject);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, selectedObject});
				} else {
					// set selected object
					control.SelectedObject = selectedObject;
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets size of control.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control whose size is set.</param>
		/// <param name="size">Size of control.</param>
		[ComVisible(true)]
		public static void Size(Control control, object size) {
			// check whether size of valid or not
			if(size is Size == false) return;
			// Any value other than a Size is ignored before the control is touched.
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// create a new control callback object
					ControlObjectCallback back = new ControlObjectCallback(LVThreadSafe.Size);
					// begin to invoke
					control.BeginInvoke(back, new object[]{control, size});
				} else {
					// set size
					control.Size = (Size)size;
				}
			} catch(Exception) { }
		}


		/// <summary>
		/// Sets property of object.
		/// Thread safe.
		/// </summary>
		/// <param name="o">Object whose property is set</param>
		/// <param name="property">Name of property</param>
		/// <param name="val">Value to be assigned to property</param>
		[ComVisible(true)]
		public static void SetProperty(object o, string property, object val) {
			// check whether object is valid or not
			if(o == null) return;
			// get object's type
			Type type = o.GetType();
			// Reflection lets this work on any object exposing InvokeRequired and
			// BeginInvoke(Delegate, object[]), not only on Control; objects without them throw and
			// are ignored by the catch.
			try {
				// get InvokeRequired status
				PropertyInfo invokeRequirePropertyInfo = type.GetProperty("InvokeRequired");
				// check whether there is an InvokeRequired property
				if(invokeRequirePropertyInfo == null) throw new Exception("Invalid property.");
				// check for invoke required
				if((bool)invokeRequirePropertyInfo.GetValue(o, null)) {
					// get BeginInvoke method
					MethodInfo beginInvokeMethodInfo = type.GetMethod("BeginInvoke", new Type[] {typeof(Delegate), typeof(object[])});
					// check whether there is aBeginInvoke method
					if(beginInvokeMethodInfo == null) throw new Exception("Invalid method.");
					// invoke
					beginInvokeMethodInfo.Invoke(o, new object[] {new SetPropertyCallback(LVThreadSafe.SetProperty), new object[] {o, property, val}});
				} else {
					// get Pproperty
					PropertyInfo pp = type.GetProperty(property);
					// check whether there is an pproperty
					if(pp == null) throw new Exception("Invalid property.");
					// check that the new value is assignable to the type of property
					if(!pp.PropertyType.IsInstanceOfType(val)) throw new Exception("Invalid property type.");
					// set property
					pp.SetValue(o, val, null);
				}
			} catch(Exception) { }
		}

		/// <summary>
		/// Sets property from resource.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control to be manipulated</param>
		/// <param name="strings">Strings resource</param>
		/// <param name="key">Key to get</param>
		/// <param name="property">Property to be set</param>
		/// <param name="index">Index of collection property is being set</param>
		[ComVisible(true)]
		public static void SetPropertyFromResKey(Control control, Type strings, string key, string property, object index){
			// A single key becomes a one-element call with an empty separator, so the result is
			// just that resource value.
			string[] keys = {key};
			string[] seps = {""};

			SetPropertyFromResKey(control, strings, keys, seps, property, index);
		}

		/// <summary>
		/// Sets property from resource.
		/// Thread safe.
		/// </summary>
		/// <param name="control">Control to be manipulated</param>
		/// <param name="strings">Strings resource</param>
		/// <param name="keys">Keys to get</param>
		/// <param name="separators">Separators between keys</param>
		/// <param name="property">Property to be set</param>
		/// <param name="index">Index of collection property is being set</param>
		[ComVisible(true)]
		public static void SetPropertyFromResKey(Control control, Type strings, string[] keys, string[] separators, string property, object index){
			// The array is sized from keys before the null check, so a null keys array throws here
			// and is not caught.
			object[] staticVals = new object[keys.Length];
			string prop = "";
			// check for valid control
			if(control == null) return;
			try {
				// check for invoke required
				if(control.InvokeRequired) {
					// All arguments are posted unchanged, and the method runs again on the UI
					// thread.
					control.BeginInvoke(new SetPropertyFromResKeyDelegate(LVThreadSafe.SetPropertyFromResKey), new object[] { control, strings, keys, separators, property, index });
				} else {
					// get object's type
					Type type = control.GetType();
					// Each key is read as a property with a null target, so only static properties
					// of strings resolve; a missing key leaves pInfo null and the catch ends the
					// whole call.
					for(int i = 0; i < keys.Length; i++){
						PropertyInfo pInfo = strings.GetProperty(keys[i], BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic);
						staticVals[i] = pInfo.GetValue(null, null);
					}
					// Separator i goes before value i, and separators past the last key are
					// appended alone, while keys without a matching separator are dropped. For
					// example, keys {A, B} with separators {"", " - ", "!"} give "a - b!".
					for(int i = 0; i < separators.Length; i++){
						if(i < keys.Length){
							prop = prop + separators[i] + staticVals[i];
						} else {
							prop = prop + separators[i];
						}
					}
					// get our property
					PropertyInfo pp = type.GetProperty(property);
					// With an index, the property is taken to be a collection and one element is
					// set through its default indexer instead of the property itself.
					if(index != null){
						object o = pp.GetValue(control, null);
						// get our indexer
						PropertyInfo pIndex = null;
						MemberInfo[] members = o.GetType().GetDefaultMembers();
						for(int i = 0; i < members.Length; i++) {
							// If several default members are properties, the last one found is
							// used.
							if(members[i].MemberType == MemberTypes.Property) {
								pIndex = ((PropertyInfo)members[i]);
							}
						}
						object[] indArr = new object[]{index};
						pIndex.SetValue(o, prop, indArr);
					} else {
						pp.SetValue(control, prop, null);
					}
				}
			} catch(Exception) { }
		}
		
		/// <summary>
		/// Gets property of object.
		/// Thread safe.
		/// </summary>
		/// <param name="o">Object whose property is retrieved</param>
		/// <param name="property">Name of property</param>
		/// <returns>Value of property</returns>
		[ComVisible(true)]
		public static object GetProperty(object o, string property) {
			// check whether object is valid or not
			if(o == null) return null;
			// get type of object
			Type type = o.GetType();
			// Same reflection path as SetProperty; objects without InvokeRequired make this return
			// an empty string.
			try {
				// get InvokRequired status
				PropertyInfo invokeRequirePropertyInfo = type.GetProperty("InvokeRequired");
				// check whether there is an InvokeRequired
				if(invokeRequirePropertyInfo == null) throw new Exception("Invalid property.");
				// check for invoke required
				if((bool)invokeRequirePropertyInfo.GetValue(o, null)) {
					// get BeginInvoke method
					MethodInfo beginInvokeMethodInfo = type.GetMethod("BeginInvoke", new Type[] {typeof(Delegate), typeof(object[])});
					// check whether there is a BeginInvoke method
					if(beginInvokeMethodInfo == null) throw new Exception("Invalid method.");
					// get EndInvoke method
					MethodInfo endInvokeMethodInfo = type.GetMethod("EndInvoke");
					// check EndInvoke method
					if(endInvokeMethodInfo == null) throw new Exception("Invalid method.");
					// invoke
					IAsyncResult ar = (IAsyncResult)beginInvokeMethodInfo.Invoke(o, new object[]{new GetPropertyCallback(LVThreadSafe.GetProperty), new object[]{o, property}});
					// EndInvoke blocks until the UI thread has read the property.
					return endInvokeMethodInfo.Invoke(o, new object[]{ ar });
				} 
				// get Pproperty
				PropertyInfo pp = type.GetProperty(property);
				// check whether ther is an pproperty
				if(pp == null) throw new Exception("Invalid property.");
				// return value of pproperty
				return pp.GetValue(o, null);
			} catch(Exception){
				// Failure returns an empty string, not null; null comes back only for a null
				// object or a property whose value is null.
				return "";
			}
		}

		#endregion
	}
}
