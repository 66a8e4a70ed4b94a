/*
 * Does what AssetImporterScript1 does for ten other Sets. Each Import method stores its Set on the
 * scene's AssetsHolder and copies the icons onto the MainMenuControl children named "0", "1" and
 * so on. It then sets the splash material's main texture to the Set's splash.
 */
using UnityEngine;

public class AssetImporterScript2 : MonoBehaviour
{
    /// <summary>
    /// Changing mainTexture changes this Material object itself, so every renderer that uses it
    /// shows the new splash.
    /// </summary>
    public Material splashMat;

    public Set fantasySet;
    public Set horseSet;
    public Set wolfSet;
    public Set sportSet;
    public Set dinosaurSet;
    public Set animalsSet;
    public Set cartoonSet;
    public Set princessSet;
    public Set travelSet;
    public Set jungleSet;

    public void ImportFantasy()
    {
        FindObjectOfType<AssetsHolder>().importedSet = fantasySet;

        // The MainMenuControl object must already have a direct child named after each icon index;
        // a missing child makes Find return null and stops the loop with earlier sprites already
        // replaced.
        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        // Only indices below setIcons.Length are touched, so with fewer icons than children the
        // rest keep their previous sprites.
        for (int i = 0; i < fantasySet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = fantasySet.setIcons[i];

        // Runs last, so a failed lookup in the loop leaves the splash as it was.
        splashMat.mainTexture = fantasySet.splash;
    }
    /// <summary>
    /// Same steps as ImportFantasy, with horseSet.
    /// </summary>
    public void ImportHorse()
    {
        FindObjectOfType<AssetsHolder>().importedSet = horseSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < horseSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = horseSet.setIcons[i];

        splashMat.mainTexture = horseSet.splash;
    }
    public void ImportWolf()
    {
        FindObjectOfType<AssetsHolder>().importedSet = wolfSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < wolfSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = wolfSet.setIcons[i];

        splashMat.mainTexture = wolfSet.splash;
    }
    public void ImportSport()
    {
        FindObjectOfType<AssetsHolder>().importedSet = sportSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < sportSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = sportSet.setIcons[i];

        splashMat.mainTexture = sportSet.splash;
    }

    public void ImportDinosaur()
    {
        FindObjectOfType<AssetsHolder>().importedSet = dinosaurSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < dinosaurSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = dinosaurSet.setIcons[i];

        splashMat.mainTexture = dinosaurSet.splash;
    }

	/// <summary>
	/// Same steps as ImportFantasy, with animalsSet.
	/// </summary>
	public void ImportAnimals()
	{
		FindObjectOfType<AssetsHolder>().importedSet = animalsSet;

		MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
		for (int i = 0; i < animalsSet.setIcons.Length; i++)
			mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = animalsSet.setIcons[i];

		splashMat.mainTexture = animalsSet.splash;
	}

	public void ImportCartoon()
	{
		FindObjectOfType<AssetsHolder>().importedSet = cartoonSet;

		MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
		for (int i = 0; i < cartoonSet.setIcons.Length; i++)
			mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = cartoonSet.setIcons[i];

		splashMat.mainTexture = cartoonSet.splash;
	}

	public void ImportPrincess()
	{
		FindObjectOfType<AssetsHolder>().importedSet = princessSet;

		MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
		for (int i = 0; i < princessSet.setIcons.Length; i++)
			mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = princessSet.setIcons[i];

		splashMat.mainTexture = princessSet.splash;
	}

    public void ImportTravel()
    {
        FindObjectOfType<AssetsHolder>().importedSet = travelSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < travelSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = travelSet.setIcons[i];

        splashMat.mainTexture = travelSet.splash;
    }

    /// <summary>
    /// Same steps as ImportFantasy, with jungleSet.
    /// </summary>
    public void ImportJungle()
    {
        FindObjectOfType<AssetsHolder>().importedSet = jungleSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < jungleSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = jungleSet.setIcons[i];

        splashMat.mainTexture = jungleSet.splash;
    }
}
