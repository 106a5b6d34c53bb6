/*
 * Writes a list of recorded ghost samples to a binary file in the Resources recording folder, and
 * reads such a list back. Both directions use a BinaryFormatter with a
 * VersionDeserializationBinder. The environment variable is set before each formatter is built, so
 * Mono's reflection-based serializer is selected. Callers pass the file name without an extension;
 * both methods append ".bytes".
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using BriteNex;

namespace BrakeToWinModel
{
    public static class GhostSerialiser
    {
        public static string SerialiseToFile(List<GhostModel> dataModel, string fileName)
        {
            string filePath = "Assets/Resources/GhotstRecordings/" + fileName + ".bytes";
            // FileMode.Create replaces any earlier recording with the same name.
            Stream output = File.Open(filePath, FileMode.Create);
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            new BinaryFormatter() { 
                Binder = new VersionDeserializationBinder() }.Serialize(output, dataModel);
            output.Close();
            // The returned string is always empty; the useful result is the file written.
            return string.Empty;
        }

        public static List<GhostModel> DeserialiseFromFile(string frozenData, string fileName)
        {
            string load_path = "Assets/Resources/GhotstRecordings/" + fileName + ".bytes";
            // FileMode.Open throws if no recording has that name. The finally block below closes
            // the stream even when deserialising or the cast fails.
            Stream input = File.Open(load_path, FileMode.Open);
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            List<GhostModel> deserializedData;
            try
            {
                deserializedData = (List<GhostModel>)(new BinaryFormatter() { 
                    Binder = new VersionDeserializationBinder()}).Deserialize(input);
            }
            finally
            {
                input.Close();
            }
            return deserializedData;
        }

    }
}
