/*
 * Serializable save data: board cells by integer grid position, and blocks by float position and
 * id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
[Serializable]
public class info  {
	public List<CellData> cells;
	public List<BlockData> blocks;
	[Serializable]
	public class CellData  {
		public int x;
		public int y;
	}
	[Serializable]
	public class BlockData  {
		public float x;
		public float y;
		public int id;
	}
}
