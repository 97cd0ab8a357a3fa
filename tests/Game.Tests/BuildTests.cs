/*
 * Checks the height arithmetic and the save file: a unit and a value packed into one int, rocket
 * progress turned into a height in metres and back, that height and its unit formatted for
 * display, and save fields written and then read back. Every test except the packing test calls
 * Play.Launch first.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class HeightTests
{
	[Fact]
	public void PackedHeightKeepsUnitAndValue()
	{
		int height = GameController.createHeight(GameController.HeightUnit.KiroMeter, 12);
		// 268435468 is 2^28 + 12. The value 12 sits in the low bits and the unit sits above them.
		Assert.Equal(268435468, height);
		Assert.Equal(GameController.HeightUnit.KiroMeter, GameController.getHeightUnit(height));
		Assert.Equal(12, GameController.getHeightValue(height));

		// 40000 m picks kilometres and is stored as 40. 999 m stays in metres, 2e16 m (about two
		// light years) picks LightYear, and 1e25 m (about a billion light years) picks
		// BillionLightYear.
		int packed = GameController.createHeightByFloat(40000f);
		Assert.Equal(GameController.HeightUnit.KiroMeter, GameController.getHeightUnit(packed));
		Assert.Equal(40, GameController.getHeightValue(packed));
		Assert.Equal(GameController.HeightUnit.Meter, GameController.getHeightUnit(GameController.createHeightByFloat(999f)));
		Assert.Equal(GameController.HeightUnit.LightYear, GameController.getHeightUnit(GameController.createHeightByFloat(2e16f)));

		int billion = GameController.createHeight(GameController.HeightUnit.BillionLightYear, 3);
		Assert.Equal(GameController.HeightUnit.BillionLightYear, GameController.getHeightUnit(billion));
		Assert.Equal(3, GameController.getHeightValue(billion));
		Assert.Equal(GameController.HeightUnit.BillionLightYear, GameController.getHeightUnit(GameController.createHeightByFloat(1e25f)));
	}

	[Fact]
	public void ProgressAndHeightConvertBothWays()
	{
		Play.Launch();
		Assert.Equal(1000f, GameController.GetHeightByProgress(750));
		Assert.Equal(7111.11f, GameController.GetHeightByProgress(1000), 1);
		// Past the table's last key the height grows by one per unit of progress.
		Assert.Equal(9460689000000000000000000f + 10f, GameController.GetHeightByProgress(10000010));

		Assert.Equal(1000, Play.Controller.GetProgressByHeight(GameController.GetHeightByProgress(1000)));
		Assert.Equal(int.MinValue, Play.Controller.GetProgressByHeight(1e30f));
	}

	[Fact]
	public void DisplayHeightAndUnitComeFromProgress()
	{
		Play.Launch();
		// Progress 1000 is about 7111.11 m, so it is shown in kilometres as 7.111. It is padded to
		// six digits before the point unless the second argument is false. Unpadded, progress 0
		// has no digit before the point at all.
		Assert.Equal("000007.111", Play.Controller.ConvertProgressToDisplayHeight(1000));
		Assert.Equal("7.111", Play.Controller.ConvertProgressToDisplayHeight(1000, false));
		Assert.Equal(".000", Play.Controller.ConvertProgressToDisplayHeight(0, false));
		Assert.Equal("km", GameController.ConvertProgressToDisplayUnit(1000));
		Assert.Equal("m", GameController.ConvertProgressToDisplayUnit(0));
		Assert.Equal("light years", GameController.ConvertProgressToDisplayUnit(15000));
	}
}

public class SaveTests
{
	[Fact]
	public void SaveThenLoadGivesTheFieldsBack()
	{
		Play.Launch();
		CustomSaveData.save_field.highScoreProgress = 1234;
		CustomSaveData.save_field.resultCount = 3;
		CustomSaveData.save_field.reviewFlag = true;
		CustomSaveData.Save();
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "9999_SaveField.xml")));

		CustomSaveData.save_field = new CustomSaveData.SaveField();
		CustomSaveData.Load();
		Assert.Equal(1234, CustomSaveData.save_field.highScoreProgress);
		Assert.Equal(3, CustomSaveData.save_field.resultCount);
		Assert.True(CustomSaveData.save_field.reviewFlag);
	}

	[Fact]
	public void LoadWithoutSaveKeepsDefaults()
	{
		Play.Launch();
		// Load must leave the 7 set in memory unchanged, so this test needs Play.Launch() to give
		// a folder that holds no save.
		CustomSaveData.save_field.highScoreProgress = 7;
		CustomSaveData.Load();
		Assert.Equal(7, CustomSaveData.save_field.highScoreProgress);
	}
}
