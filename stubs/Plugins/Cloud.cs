// Stand-in for the studio's cloud-save library (namespace Cloud): the behaviour a piece of saved data plugs into,
// writing its bytes (fill, length), merging what the cloud sends back (sync) and telling of local changes (register_onchange).
using UnityEngine;

namespace Cloud
{
	public abstract class DataBehaviour : MonoBehaviour
	{
		public abstract void fill(byte[] data, int start);

		public abstract int length();

		public abstract void register_onchange(System.Action onchange);

		public abstract void sync(byte[] data, int start, int length, DataVersion exVersion);
	}

	// The version of the data the cloud sends back (DailyChallenge does not read it).
	public class DataVersion
	{
	}
}
