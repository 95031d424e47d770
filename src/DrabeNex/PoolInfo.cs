using System;
using UnityEngine;

namespace DrabeNex {

	// Pool info.
	[Serializable]
	public class PoolInfo {
		public string poolName;          // Name of this pool
		public GameObject prefab;        // Prefab for generate instance of this pool
		public int poolSize;             // Pool size
		public bool fixedSize;           // Fixed size mean pool can't allocat new instance if all instance is spawned
	}
}
