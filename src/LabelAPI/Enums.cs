namespace DYMO.LabelAPI
{
	/// <summary>
	/// How the text of an object follows the size of the object.
	/// </summary>
	public enum ETextFitMode
	{
		None,
		/// <summary>The font size is fitted so that all the text fills the object.</summary>
		AutoFitAll,
		AlwaysFit,
		AlwaysAutoFit
	}

	public enum EHorizAlignment
	{
		ehaLeft,
		ehaCenter,
		ehaRight
	}

	public enum EVertAlignment
	{
		evaTop,
		evaMiddle,
		evaBottom
	}

	public enum ELineType
	{
		elet3D
	}

	public enum EDashPattern
	{
		edpSolid,
		edpDash
	}

	public enum EShapeType
	{
		estRectangle,
		estRoundRectangle,
		estEllipse
	}

	public enum EQRCodeType
	{
		AutoFormat,
		Text
	}

	public enum ETextSpanChange
	{
		/// <summary>Every attribute of the font.</summary>
		FontAttributes
	}

	public enum ELabelChangeType
	{
		ObjectAdded,
		ObjectRemoved,
		ObjectLayoutChanged,
		ObjectContentChanged
	}
}
