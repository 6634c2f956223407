using UnityEngine;
using Xunit;

/// <summary>
/// The intro, the title card and menu, the level pickers, the title character and the saves.
/// </summary>
public class FrontEndTests : Play
{
	[Fact]
	public void IntroGrowsTheLogoFadesAndLoadsFrontEndAfterFourSeconds()
	{
		Load("Intro");
		GameObject logo = Find<IntroFlow>().logo;
		Run("wait 2");
		Assert.InRange(logo.transform.localScale.x, 1.09f, 1.11f);
		Assert.Equal(0, iTween.cameraFadeAmount);
		Run("wait 1.5");
		Assert.InRange(iTween.cameraFadeAmount, 0.4f, 0.6f);
		Assert.Equal("Intro", Application.loadedLevelName);
		Run("wait 0.6");
		Assert.Equal("FrontEnd", Application.loadedLevelName);
	}
}
