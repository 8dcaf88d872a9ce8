/*
 * Drops an item as a bare sprite object named after its type at the given position.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public static class Item
	{
		public static void DropItem(ItemType type, Vector2 position)
		{
			var item = new GameObject(type.ToString());
			item.transform.position = position;
			item.AddComponent<tk2dSprite>();
		}

		public enum ItemType
		{
			Spellbook
		}
	}
}
