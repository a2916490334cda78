/*
 * Reads one object element of an XML drawing for its layer, its composite number and the id of its
 * linked text container. The constructor keeps the element and its parent's child list, then walks
 * the element's children once in document order. The text container id is both searched for and
 * overwritten during that walk, so child order changes the result. Defaults are layer "0" and
 * composite id -1.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
	class LVGraphicObjectInfo
	{
		public LVGraphicObjectInfo(XmlNode node)
		{
			compositeId = -1;
			textContainerId = "";
			layer = "0";
			this.objectNode = node;
			// node must have a parent; otherwise ParentNode is null and this throws
			// NullReferenceException.
			this.objectNodeList = node.ParentNode.ChildNodes;
			InitializeObjectInfo();
		}
		#region Fields
		private XmlNodeList objectNodeList;
		private XmlNode objectNode;
		private int compositeId;
		private string textContainerId;
		private string layer;
		#endregion

		#region Private methods
		private void InitializeObjectInfo()
		{
			for (int i = 0; i < this.objectNode.ChildNodes.Count; ++i)
			{
				XmlNode node = this.objectNode.ChildNodes[i];
				switch (node.Name)
				{
					case "Layer" :
						this.layer = this.objectNode.ChildNodes[i].Attributes["value"].Value.Trim();
						break;
					case "Composite" :
						this.compositeId = Int32.Parse(node.Attributes["n"].Value);
						break;
					case "RECTANGLE" :
						// Searches the children of every sibling of the object element, itself
						// included, for a TextContainer whose id equals the id held so far. On a
						// match the id becomes this child's name plus its id. Example: a TEXT
						// child holding TextContainer id "7", then a RECTANGLE child with id "3",
						// yields "RECTANGLE3" when some sibling has a TextContainer child with id
						// "7". The break leaves only the inner loop, so later siblings are
						// compared against the new value.
						for (int k = 0; k < this.objectNodeList.Count; ++k)
						{
							for (int j = 0; j < this.objectNodeList[k].ChildNodes.Count; j++)
							{
								if (this.objectNodeList[k].ChildNodes[j].Name == "TextContainer" && this.objectNodeList[k].ChildNodes[j].Attributes["id"].Value == this.textContainerId)
								{
									this.textContainerId = node.Name + node.Attributes["id"].Value;
									break;
								}
							}
						}
						break;
					case "CIRCLE" :
						// Same search and renaming as the RECTANGLE case, with CIRCLE as prefix.
						for (int k = 0; k < this.objectNodeList.Count; ++k)
						{
							for (int j = 0; j < this.objectNodeList[k].ChildNodes.Count; j++)
							{
								if (this.objectNodeList[k].ChildNodes[j].Name == "TextContainer" && this.objectNodeList[k].ChildNodes[j].Attributes["id"].Value == this.textContainerId)
								{
									this.textContainerId = node.Name + node.Attributes["id"].Value;
									break;
								}
							}
						}
						break;
					case "BANANA":	
						// Same as the RECTANGLE case, with BANANA as prefix.
						for (int k = 0; k < this.objectNodeList.Count; ++k)
						{
							for (int j = 0; j < this.objectNodeList[k].ChildNodes.Count; j++)
							{
								if (this.objectNodeList[k].ChildNodes[j].Name == "TextContainer" && this.objectNodeList[k].ChildNodes[j].Attributes["id"].Value == this.textContainerId)
								{
									this.textContainerId = node.Name + node.Attributes["id"].Value;
									break;
								}
							}
						}
						break;
					case "TEXT" :
						// Takes the first TextContainer child's id; a later shape child searches
						// for this value.
						for (int j = 0; j < node.ChildNodes.Count; j++)
						{
							if (node.ChildNodes[j].Name == "TextContainer")
							{
								this.textContainerId = node.ChildNodes[j].Attributes["id"].Value;
								break;
							}
						}
						break;
				}
			}
		}
		#endregion

		#region Public Properties
		[ComVisible ( true )]
		public int CompositeId
		{
			[ComVisible ( true )]
			get
			{
				return this.compositeId;
			}
			[ComVisible ( true )]
			set
			{
				this.compositeId = value;
			}
		}

		[ComVisible ( true )]
		public string TextContainerId
		{
			[ComVisible ( true )]
			get
			{
				return this.textContainerId;
			}
			[ComVisible ( true )]
			set
			{
				this.textContainerId = value;
			}
		}

		[ComVisible ( true )]
		public string Layer
		{
			[ComVisible ( true )]
			get
			{
				return this.layer;
			}
			[ComVisible ( true )]
			set
			{
				this.layer = value;
			}
		}

		[ComVisible ( true )]
		public XmlNodeList ObjectNodeList
		{
			[ComVisible ( true )]
			get
			{
				return this.objectNodeList;
			}
			[ComVisible ( true )]
			set
			{
				objectNodeList = value;
			}
		}

		[ComVisible ( true )]
		public XmlNode ObjectNode
		{
			[ComVisible ( true )]
			get
			{
				return this.objectNode;
			}
			[ComVisible ( true )]
			set
			{
				this.objectNode = value;
			}
		}
		#endregion
	}
}
