/*
 * Stores and fetches byte blobs by name, and each call returns a uint code.
 */
namespace FeatureTools
{
	public interface IStorage
	{
		uint SetData(string Name, byte[] Data);
		uint GetData(string Name, out byte[] Data);
	}
}
