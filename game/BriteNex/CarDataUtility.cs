/*
 * Saves and loads ghost recordings as text. Each GhostModel is written as three lines: a position
 * tuple, a rotation tuple and a time, using invariant culture and round-trip "R" formatting. The
 * readers split on spaces, commas and parentheses and take every eight numbers as one sample,
 * whatever the line breaks. One write/read pair uses Application.persistentDataPath. The other
 * writes a .txt under Assets/Resources/GhostRecordings and reads it back through Resources.Load as
 * a TextAsset.
 */
#region Using
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
#endregion

namespace BriteNex
{
	public static class CarDataUtility
	{
		#region Methods
		/// <summary>
		/// Writes to file.
		/// </summary>
		/// <param name="fileName">File to write to.</param>
		/// <param name="list">List to be recorded.</param>
		public static void WriteToFile(string fileName, List<GhostModel> list)
		{
			// File.CreateText replaces any existing file of that name, and no extension is added
			// to fileName here.
			StreamWriter writer = File.CreateText(Application.persistentDataPath + "/" + fileName);
			for(int i = 0; i < list.Count; i++)
			{
				Vector3 pos = new Vector3(list[i].GetPositionX(), list[i].GetPositionY(), list[i].GetPositionZ());
				Quaternion rotation = new Quaternion(list[i].GetRotationX(), list[i].GetRotationY(), list[i].GetRotationZ(), list[i].GetRotationW());
				// "R" keeps enough digits for each float to parse back to the same value, and
				// invariant culture keeps '.' as the decimal mark on any locale, e.g. "(1.5, 0,
				// -2.25)".
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", pos.x, pos.y, pos.z));
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R}, {3:R})", rotation.x, rotation.y, rotation.z, rotation.w));
				writer.WriteLine(list[i].GetTime().ToString("R", CultureInfo.InvariantCulture));
			}
			
			// Close flushes the buffered lines to disk.
			writer.Close();
		}

		/// <summary>
		/// Same format as WriteToFile, but the path is relative to the working directory and ".txt"
		/// is appended, so Resources.Load can later find it by the bare name.
		/// </summary>
		public static void WriteToFileInResources(string fileName, List<GhostModel> list)
		{
			StreamWriter writer = File.CreateText("Assets/Resources/GhostRecordings/"+ fileName +".txt");
			for(int i = 0; i < list.Count; i++)
			{
				Vector3 pos = new Vector3(list[i].GetPositionX(), list[i].GetPositionY(), list[i].GetPositionZ());
				Quaternion rotation = new Quaternion(list[i].GetRotationX(), list[i].GetRotationY(), list[i].GetRotationZ(), list[i].GetRotationW());
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R})", pos.x, pos.y, pos.z));
				writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "({0:R}, {1:R}, {2:R}, {3:R})", rotation.x, rotation.y, rotation.z, rotation.w));
				writer.WriteLine(list[i].GetTime().ToString("R", CultureInfo.InvariantCulture));
			}
			
			writer.Close();
		}
		
		/// <summary>
		/// Reads from file.
		/// </summary>
		/// <param name="fileName">Name of File to read from.</param>
		/// <param name="list">List that will contain the data from the file.</param>
		public static void ReadFromFile(string fileName, out List<GhostModel> list)
		{
			// The list is always assigned, so a missing file gives callers an empty list.
			list = new List<GhostModel>();
			if(File.Exists(Application.persistentDataPath + "/" + fileName))
			{
				StreamReader reader = File.OpenText(Application.persistentDataPath + "/"	+ fileName);
				
				string text = reader.ReadLine();
				// These delimiters leave empty strings between neighbours, e.g. "(1, 2, 3)" splits
				// into "", "1", "", "2", "", "3", "", and the Trim check below skips the empty
				// ones.
				char[] delimiterChars = {' ',',','(',')'};
				string[] temp = new string[0];
				if(text != null)
				{
					temp = text.Split(delimiterChars);
				}
				
				// i counts values across lines (0–2 position, 3–6 rotation, 7 time) and is not
				// reset per line, so a sample may be split over lines in any way.
				int i = 0;
				Vector3 pos = Vector3.zero;
				Quaternion rotation = Quaternion.identity;
				float time = 0;
				
				while(text != null)
				{
					foreach(string word in temp)
					{
						if(word.Trim() != string.Empty)
						{
							switch(i)
							{
							case 0:
								// A non-numeric token makes float.Parse throw out of this method.
								pos.x = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 1:
								pos.y = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 2:
								pos.z = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 3:
								rotation.x = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 4:
								rotation.y = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 5:
								rotation.z = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 6:
								rotation.w = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							case 7:
								time = float.Parse(word, CultureInfo.InvariantCulture);
								break;
							}	
							i++;
							
							// The eighth value completes a sample and resets the accumulators;
							// fewer than eight values left at the end of the file are dropped.
							if(i > 7){
								list.Add(new GhostModel(pos.x, pos.y, pos.z, rotation.x, rotation.y, rotation.z, rotation.w, time));
								i = 0;
								pos = Vector3.zero;
								rotation = Quaternion.identity;
								time = 0;
							}
						}
					}
					
					text = reader.ReadLine();
					if(text != null)
					{
						temp = text.Split(delimiterChars);
					}
				}
				
				reader.Close();
			}
			else
			{
				// A missing file only logs a warning, and the returned list stays empty.
				Debug.LogWarning ("Can't find the file " + fileName);
			}
		}

		/// <summary>
		/// Reads from file.
		/// </summary>
		/// <param name="fileName">Name of File to read from.</param>
		/// <param name="list">List that will contain the data from the file.</param>
		public static void ReadFromFileInResources(string fileName, out List<GhostModel> list)
		{
			list = new List<GhostModel>();            
	        // Resources.Load takes a path under a Resources folder without its extension, so
	        // fileName must omit the ".txt" that WriteToFileInResources adds.
	        string name = "GhostRecordings/" + fileName;
			TextAsset data = (TextAsset)Resources.Load(name, typeof(TextAsset));
			
			if(data != null)
			{
	            char[] lineDelimiterChar = {'\n'};
	            string[] lineTemp = data.text.Split(lineDelimiterChar);

				// '\r' is a delimiter so that files with CRLF line endings parse the same as LF
				// files.
				char[] wordDelimiterChars = {' ',',','(',')','\r'};
	            string[] wordTemp = new string[0];

				int i = 0;
				Vector3 pos = Vector3.zero;
				Quaternion rotation = Quaternion.identity;
				float time = 0;

				for(int j = 0; j < lineTemp.Length; j++)
				{
					wordTemp = lineTemp[j].Split(wordDelimiterChars, System.StringSplitOptions.RemoveEmptyEntries);

					foreach(string word in wordTemp)
					{
						if(word.Trim() != string.Empty)
						{
							// Unlike ReadFromFile, each case increments i itself. The effect is
							// the same, since each of cases 0–7 increments exactly once.
							switch(i)
							{
							case 0:
								pos.x = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 1:
								pos.y = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 2:
								pos.z = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 3:
								rotation.x = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 4:
								rotation.y = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 5:
								rotation.z = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 6:
								rotation.w = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							case 7:
								time = float.Parse(word, CultureInfo.InvariantCulture);
								i++;
								break;
							}	
							
							if(i > 7){
								list.Add(new GhostModel(pos.x, pos.y, pos.z, rotation.x, rotation.y, rotation.z, rotation.w, time));
								i = 0;
								pos = Vector3.zero;
								rotation = Quaternion.identity;
								time = 0;
							}
						}
					}
				}
			}
			else
			{
				// A missing asset only logs a warning, and the returned list stays empty.
				Debug.LogWarning ("Can't find the file " + fileName);
			}
		}
		#endregion
	}
}
