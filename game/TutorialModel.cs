using System; 
using System.Xml.Serialization;
using UnityEngine;
 
public class TutorialModelXMLSerialisable
{
	public Guid modelID;										//ID of the model, used for debug
	/// <summary>
	/// These hold language file keys, not display text, so each must match an entry there.
	/// </summary>
	public String name;											//Name of the tutorial model (pointer to languagefile)
	public String description;									//Description of the model (pointer to language file)
}

[XmlRootAttribute("TutorialModel")]
public class TutorialModelXML
{
	[XmlArrayAttribute("Models"), XmlArrayItemAttribute("Model")]
	public TutorialModelXMLSerialisable[] Models;
}
