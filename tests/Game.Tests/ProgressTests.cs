/*
 * Checks the binary save of PlayerData through EasySerializer three ways: a full round trip, a
 * file that holds only a coins entry, and a file that is not a save at all. Load turns
 * LoadFromFile's callback into a return value and gives null when the load reports failure. Each
 * test writes into the fresh data folder of a new HostRun but never starts the host.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CalveZo.Serialization;
using Xunit;

namespace Game.Tests
{
	public class ProgressTests
	{
		static PlayerData Load(string path)
		{
			PlayerData loaded = null;
			// Load returns loaded right after this call, so it relies on the callback having run
			// by then; a failed load leaves null.
			EasySerializer.Instance.LoadFromFile(path, (bool ok, object data) => { loaded = ok ? (PlayerData)data : null; }, EnumEasyFormat.Binary);
			return loaded;
		}

		[Fact]
		public void SavedProgressLoadsBack()
		{
			string path = Path.Combine(new HostRun().DataFolder, "playerdata.dat");
			PlayerData data = new PlayerData();
			data.UpdateCoins(300);
			data.PurchaseCharacter(2);
			data.PurchaseEnvironment(1);
			data.PurchasePowerup(1, 30);
			data.SelectPowerup(1);
			CustomizationData look = new CustomizationData();
			look.HairId = 2;
			look.HairColorId = 1;
			look.SkinAndClothId = 3;
			look.Sex = SexType.Male;
			data.SelectCustomization(look);
			Assert.True(EasySerializer.Instance.SaveToFile(path, data, EnumEasyFormat.Binary));

			PlayerData loaded = Load(path);
			Assert.Equal(data.Coins, loaded.Coins);
			Assert.True(loaded.HasPurchasedCharacter(2));
			Assert.True(loaded.HasPurchasedEnvironment(1));
			Assert.True(loaded.IsPowerupActive(1));
			Assert.Equal(1, loaded.CurrentPowerup);
			Assert.Equal(2, loaded.CurrentHairId);
			Assert.Equal(3, loaded.CurrentClothId);
			Assert.Equal(SexType.Male, loaded.CurrentSex);
		}

		/// <summary>
		/// Writes a PlayerData as a single coins entry of 42 and nothing else, so the file lacks
		/// every other entry a save would carry.
		/// </summary>
		class CoinsOnly : ISerializationSurrogate
		{
			public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
			{
				info.AddValue("coins", 42);
			}

			public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
			{
				return obj;
			}
		}

		[Fact]
		public void MissingEntriesLoadTheirDefaults()
		{
			string path = Path.Combine(new HostRun().DataFolder, "old.dat");
			SurrogateSelector selector = new SurrogateSelector();
			// StreamingContextStates.All is the formatter's default context, so this surrogate
			// takes over every PlayerData that formatter serializes.
			selector.AddSurrogate(typeof(PlayerData), new StreamingContext(StreamingContextStates.All), new CoinsOnly());
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.SurrogateSelector = selector;
			using (FileStream stream = File.Create(path))
			{
				formatter.Serialize(stream, new PlayerData());
			}

			// The file carries only coins, so every other value asserted below (-1 powerup, the
			// "Player" handle, a parseable GUID, no characters) must be filled in by PlayerData
			// itself while loading.
			PlayerData loaded = Load(path);
			Assert.Equal(42, loaded.Coins);
			Assert.Equal(-1, loaded.CurrentPowerup);
			Assert.Equal("Player", loaded.CurrentNameHandle);
			Assert.True(Guid.TryParse(loaded.UniqueID, out Guid id));
			Assert.Empty(loaded.PurchasedCharacters);
		}

		[Fact]
		public void CorruptSaveFailsTheLoad()
		{
			string path = Path.Combine(new HostRun().DataFolder, "bad.dat");
			// result starts true, so the test also fails if the callback never runs; plain text is
			// not a BinaryFormatter stream, so ok must come back false.
			File.WriteAllText(path, "not a save");
			bool result = true;
			EasySerializer.Instance.LoadFromFile(path, (bool ok, object data) => { result = ok; }, EnumEasyFormat.Binary);
			Assert.False(result);
		}
	}
}
