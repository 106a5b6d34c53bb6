/*
 * Holds player settings (tutorial flag, video recording, music and effects volume and mute,
 * tutorial list) and saves them through ISerializable. GetObjectData writes each field under its
 * own name plus modelID. The deserializing constructor first reads modelID into the base class,
 * then walks every stored entry and copies back only the names it recognises.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[Serializable()]
	public class GameSettingsData : AbstractDataDrivenModel, ISerializable
	{
	    public bool tutorialPlayed;
		public bool recordVideo = true;
		public float volumeMusic = 0.75f;
		public float volumeSoundFX = 1f;
		public bool volumeMusicMute = false;
		public bool volumeSoundFXMute = false;

		public List<TutorialDataModel> totalTutorialsList;

		//	Constructor used when deserializing
		public GameSettingsData(SerializationInfo info, StreamingContext ctxt) : this((Guid)info.GetValue("modelID", typeof(Guid))) 
		{
			//get the values from info and assign them to the appropriate properties  
			SerializationEntry entry;
			// Walking the entries instead of reading each key directly means a stream that lacks a
			// key does not throw; that field keeps its initializer value, so for example
			// volumeMusic stays 0.75f.
			SerializationInfoEnumerator _enum = info.GetEnumerator();
			while (_enum.MoveNext()) 
			{
				entry = _enum.Current;

				switch (entry.Name) 
				{
                    case "tutorialPlayed":
                        tutorialPlayed = (bool)info.GetValue("tutorialPlayed", typeof(bool));
                        break;
					case "recordVideo":
						recordVideo = (bool) info.GetValue ("recordVideo", typeof(bool));
						break;
					case "volumeMusic":
						volumeMusic = (float) info.GetValue ("volumeMusic", typeof(float));
						break;
					case "volumeSoundFX":
						volumeSoundFX = (float) info.GetValue ("volumeSoundFX", typeof(float));
						break;
					case "volumeMusicMute":
						volumeMusicMute = (bool) info.GetValue ("volumeMusicMute", typeof(bool));
						break;
					case "volumeSoundFXMute":
						volumeSoundFXMute = (bool) info.GetValue ("volumeSoundFXMute", typeof(bool));
						break;

					case "totalTutorialsList":
						totalTutorialsList = info.GetValue("totalTutorialsList", typeof(List<TutorialDataModel>)) as List<TutorialDataModel>;
                   		break;

					// Unknown names are ignored, as is modelID, which the chained constructor has
					// already read.
					default:
                            break;
				}
			}
		}
		//	Constructor used when building.
		public GameSettingsData(Guid modelID) : base(modelID) { }
		
		//	Implements the manual serialize to save the state of a model
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("modelID", modelID);
			info.AddValue("tutorialPlayed", tutorialPlayed);
			info.AddValue ("recordVideo", recordVideo);
			info.AddValue ("volumeMusic", volumeMusic);
			info.AddValue ("volumeSoundFX", volumeSoundFX);
			info.AddValue ("volumeMusicMute", volumeMusicMute);
			info.AddValue ("volumeSoundFXMute", volumeSoundFXMute);
			// The tutorial list is stored as one object, so the same formatter writes its
			// elements; a null list is stored as null and the constructor's as-cast reads it back
			// as null.
			info.AddValue ("totalTutorialsList", totalTutorialsList);

		}
	}
}
