/*
 * Reads and writes any type as XML through XmlSerializer and reports failure as a false return.
 * Load opens the file read-only, and Save creates or overwrites it. Both close the stream after
 * their try, but a serializer that cannot be built for T throws outside that try.
 */
using System.IO;
using System.Xml.Serialization;

namespace PelreNix
{
    public class XMLConfigFile
    {
        static public bool Load<T>(string FileName, out T LoadedConfig)
        {
            bool bSuccess = true;

            XmlSerializer mySerializer = new XmlSerializer(typeof(T));

            FileStream FStream = null;
            try
            {
                FStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                LoadedConfig = (T)mySerializer.Deserialize(FStream);
            }
            catch
            {
                // Any failure in the try, such as a missing file or malformed XML, lands here, and
                // for a class T LoadedConfig comes back null.
                LoadedConfig = default(T);
                bSuccess = false;
            }
            if (FStream != null) { FStream.Close(); }

            return bSuccess;
        }

        static public bool Save<T>(string FileName, T ConfigToSave)
        {
            bool bSuccess = true;

            XmlSerializer mySerializer = new XmlSerializer(typeof(T));

            StreamWriter Sw = null;
            try
            {
                Sw = new StreamWriter(FileName);
                mySerializer.Serialize(Sw, ConfigToSave);
            }
            catch
            {
                bSuccess = false;
            }
            if (Sw != null) { Sw.Close(); }

            return bSuccess;
        }

    }
}
