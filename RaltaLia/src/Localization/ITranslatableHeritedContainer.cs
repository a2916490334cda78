using System.Resources;

namespace RaltaLia.Localization
{
	/// <summary>
	/// An inherited form whose base form's resources are tried when its own have no text.
	/// </summary>
	internal interface ITranslatableHeritedContainer
	{
		ResourceManager GetHeritedRessMgr();
	}
}
