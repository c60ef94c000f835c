/// <summary>
/// HD is value 0, so an unset field of this type means HD.
/// </summary>
public enum ETypeOfGraphics {HD, SD }
