using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Reflection;


namespace BrakeToWinModel
{
    public static class Serialiser
    {
        //Saving And Loading Data
        //This is a general function to serialise object data to a disk location
        public static string SerialiseToFile(ISerializable dataModel, string path)
        {
            Stream stream = File.Open(path, FileMode.Create);
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
            BinaryFormatter formatter = new BinaryFormatter()
            {
                Binder = new VersionDeserializationBinder()
            };


            //Serialisation
            formatter.Serialize(stream, dataModel);
            stream.Close();

            return string.Empty;
        }


        //Deserialisation from a local disk location
        public static ISerializable DeserialiseFromFile(string path)
        {
            Stream stream = File.Open(path, FileMode.Open);
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");

            //Binary formatter coupled with my non-abstract namespace extension version approach 
            BinaryFormatter formatter = new BinaryFormatter()
            {
                Binder = new VersionDeserializationBinder()
            };
            ISerializable result;
            try
            {
                result = (ISerializable)formatter.Deserialize(stream);
            }
            finally
            {
                stream.Close();
            }

            return result;
        }
    }


    //This code resolves unhandled exceptions like 
    /*P BrakeToWin.Common.MyProgressData cannot be cast to BrakeToWin.Common.MyProgressData
      F SharedCode/GameSystem.cs:line 162*/
    sealed class VersionDeserializationBinder : SerializationBinder
    {
        public VersionDeserializationBinder() { }

        public override Type BindToType(string assemblyName, string typeName)
        {
            if (!String.IsNullOrEmpty(assemblyName) && !String.IsNullOrEmpty(typeName))
            {
                Type typeToDeserialize = null;

                assemblyName = Assembly.GetExecutingAssembly().FullName;

                // The following line of code returns the type. 
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

                return typeToDeserialize;
            }

            return null;
        }
    }
}
