using System.Resources;

namespace RaltaLia.Localization
{
	/// <summary>
	/// A form or control whose translatable children take their texts from its resources.
	/// </summary>
	internal interface ITranslatableContainer
	{
		ResourceManager GetRessMgr();
	}
}
