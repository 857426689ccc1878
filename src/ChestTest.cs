/*
 * Debug harness for chest loot rolls, polled in Update. Setting the PopUpChest flag in the
 * inspector opens the chest pop-up for chestId. Pressing T draws one item from the chest with the
 * three weighting factors. Pressing R draws a whole pack from chestPackId with the pack factors.
 * Each drawn item is logged by name, or logged as empty when its value is null.
 */
using UnityEngine;

public class ChestTest : MonoBehaviour
{
	public int chestId;

	public float specificFactor;

	public float rarityFactor;

	public float typeFactor;

	public int occurences;

	public int chestPackId;

	public float specificPackFactor;

	public float rarityPackFactor;

	public float typePackFactor;

	public bool PopUpChest;

	private void Update()
	{
		if (this.PopUpChest)
		{
			// The object returned for PopUpType.Chest is cast straight to PopUpChest before
			// SetupChest configures it with the chest id.
			PopUpChest popUpChest = (PopUpChest)PopUpManager.Instance.Show(PopUpManager.PopUpType.Chest, string.Empty, string.Empty, string.Empty, null, null, true);
			popUpChest.SetupChest(this.chestId);
			// Clearing the flag makes it act as a one-shot button, so each inspector toggle opens
			// exactly one pop-up rather than one per frame.
			this.PopUpChest = false;
		}
		if (Input.GetKeyDown(KeyCode.T))
		{
			Chest chest = GameManager.instance.chests.GetFromId(this.chestId);
			Chest.ChestItem randomChestItem = chest.GetRandomChestItem(this.specificFactor, this.rarityFactor, this.typeFactor);
			if (randomChestItem.value == null)
			{
				Debug.Log("Nothing in the chest !!!! :(");
			}
			else
			{
				// Only the Weapon and Shield cases log. A non-null item of any other type produces
				// no output at all.
				switch (randomChestItem.type)
				{
				case Chest.ChestItemTypes.Weapon:
					Debug.Log("Loot chest item : " + ((Equipment)randomChestItem.value).Name);
					break;
				case Chest.ChestItemTypes.Shield:
					Debug.Log("Loot chest item : " + ((Equipment)randomChestItem.value).Name);
					break;
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			ChestPack chestPack = GameManager.instance.chestPacks.GetFromId(this.chestPackId);
			Chest.ChestItem[] randomChestItemPack = chestPack.GetRandomChestItemPack(this.specificPackFactor, this.rarityPackFactor, this.typePackFactor);
			// Each entry of the pack goes through the same null check and type switch as a single
			// draw.
			for (int i = 0; i < randomChestItemPack.Length; i++)
			{
				if (randomChestItemPack[i].value == null)
				{
					Debug.Log("Nothing in the chest !!!! :(");
				}
				else
				{
					switch (randomChestItemPack[i].type)
					{
					case Chest.ChestItemTypes.Weapon:
						Debug.Log("Loot chest item : " + ((Equipment)randomChestItemPack[i].value).Name);
						break;
					case Chest.ChestItemTypes.Shield:
						Debug.Log("Loot chest item : " + ((Equipment)randomChestItemPack[i].value).Name);
						break;
					}
				}
			}
		}
	}
}
