/*
 * Defines the message classes that character-menu components publish and handle through
 * Game.Messenger. Each one only carries the values set in its constructor, or nothing at all.
 */
using UnityEngine;

namespace CharacterMenuMessages
{
	public class SelectedCharacterUpdateMessage
	{
		public CustomCharacterDataEx mCustomChar;
		
		public SelectedCharacterUpdateMessage(CustomCharacterDataEx customChar)
		{
			mCustomChar = customChar;
		}
	}
	
	/// <summary>
	/// Has no fields. ColorSwatch publishes it on Start to request a
	/// SelectedCharacterUpdateMessage.
	/// </summary>
	public class RequestSelectedCharacterUpdateMessage
	{

	}

	public class ColorChangeMessage
	{
		public enum Target
		{
			Hair,
			Head,
			Skin,
			Costume
		};

		public Target mTarget;
		public Color mColor;
		public bool mUpdateConfig;

		public ColorChangeMessage(Target target, Color color, bool updateConfig)
		{
			mTarget = target;
			mColor = color;
			mUpdateConfig = updateConfig;
		}
	}

	public class MeshChangeMessage
	{
		public CharacterCatalog.PrefabType mPrefabType;
		public string mId;

		public MeshChangeMessage(CharacterCatalog.PrefabType prefabType, string id)
		{
			mPrefabType = prefabType;
			mId = id;
		}
	}
	
	public class CatalogNavButtonMessage
	{
		public enum Direction
		{
			Left,
			Right
		}

		public Direction mDir;

		public CatalogNavButtonMessage(Direction dir)
		{
			mDir = dir;
		}
	}

	public class NavActiveMessage
	{
		public bool mActive = true;

		public NavActiveMessage(bool active)
		{
			mActive = active;
		}
	}

	/// <summary>
	/// The constructor sets the purchase type. Cost alone means a character purchase, while a
	/// costume id and a prefab type mean a costume purchase.
	/// </summary>
	public class PurchaseMessage
	{
		public enum PurchaseType
		{
			Character,
			Costume,
			Unknown
		}

		public CharacterCatalog.PrefabType mPrefabType;
		public int mCost;
		/// <summary>
		/// Both constructors overwrite this Unknown default. It stays Unknown only if the field is
		/// assigned directly.
		/// </summary>
		public PurchaseType mType = PurchaseType.Unknown;
		/// <summary>
		/// Stays empty for character purchases, which name no costume.
		/// </summary>
		public string mCostumeId = string.Empty;

		public PurchaseMessage(int cost)
		{
			mType = PurchaseType.Character;
			mCost = cost;
		}

		public PurchaseMessage(int cost, string costumeId, CharacterCatalog.PrefabType prefabType)
		{
			mType = PurchaseType.Costume;
			mCost = cost;
			mCostumeId = costumeId;
			mPrefabType = prefabType;
		}
	}
}
