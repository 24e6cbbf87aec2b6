using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// [Serializable] objects (account, catalogue) to bytes and back, through BinaryFormatter, which
/// keeps private fields and leaves out [NonSerialized] ones.
/// </summary>
public static class BinaryStorage
{
    public static byte[] ToBytes(object obj)
    {
        using (MemoryStream mem = new MemoryStream())
        {
            new BinaryFormatter().Serialize(mem, obj);
            return mem.ToArray();
        }
    }

    public static object FromBytes(byte[] data)
    {
        using (MemoryStream mem = new MemoryStream(data))
        {
            return new BinaryFormatter().Deserialize(mem);
        }
    }
}
