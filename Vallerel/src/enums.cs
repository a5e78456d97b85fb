namespace Vallerel{
	/// <summary> 
	/// The Item type. 
	/// </summary>
	public enum ItemType{ All, Effect, Model, Plugin, Script, Shader, Background, Sound, Video, Widget }
	/// <summary> 
	/// The type of Permission. 
	/// </summary>
	public enum PermissionType{ Whitelist, Blacklist }
	/// <summary> 
	/// The rating value, default is Unrated. 
	/// </summary>
	public enum RatingValue{ Unrated, None, Low, Medium, High }
	/// <summary> 
	/// The rating category reflected on this rating. 
	/// </summary>
	public enum RatingCategory{ AdultThemes, Language, Sex, Violence }
}
