/*
 * Immutable pairing of a signature's bytes with its file name, both set once in the constructor.
 */
namespace Connector.Modules.Welraria.Core
{
    public class Signature
    {
        public Signature(byte[] content, string filename)
        {
            Content = content;
            Filename = filename;
        }

        public byte[] Content { get; }

        public string Filename { get; }
    }
}
