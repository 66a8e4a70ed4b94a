/*
 * Switches the main menu to one of ten Sets without creating or destroying anything. Each Import
 * method records the Set on the scene's AssetsHolder, replaces the sprite on each existing menu
 * child named by icon index, and then points the splash material at the Set's splash texture. The
 * methods differ only in which Set field they read.
 */
using UnityEngine;

public class AssetImporterScript1 : MonoBehaviour
{
    /// <summary>
    /// Setting mainTexture changes this Material object itself, so every renderer that uses it
    /// shows the new splash.
    /// </summary>
    public Material splashMat;

    public Set seaSet;
    public Set halloweenSet;
    public Set foodSet;
    public Set rosesSet;
    public Set weddingSet;
    public Set dogSet;
    public Set snowSet;
    public Set castleSet;
    public Set dragonSet;
    public Set autumnSet;

    public void ImportSea()
    {
        FindObjectOfType<AssetsHolder>().importedSet = seaSet;

        // Children are found by name, not created, so the MainMenuControl object needs a direct
        // child named "0", "1" and so on for each icon; a missing one makes Find return null and
        // the loop throws part way, keeping the sprites it already changed.
        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        // If a set has fewer icons than there are children, the extra children keep their old
        // sprites, e.g. 8 icons update "0" to "7" only.
        for (int i = 0; i < seaSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = seaSet.setIcons[i];

        // Comes after the loop, so if a lookup fails the splash stays unchanged.
        splashMat.mainTexture = seaSet.splash;
    }
    /// <summary>
    /// Same steps as ImportSea, with halloweenSet.
    /// </summary>
    public void ImportHalloween()
    {
        FindObjectOfType<AssetsHolder>().importedSet = halloweenSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < halloweenSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = halloweenSet.setIcons[i];

        splashMat.mainTexture = halloweenSet.splash;
    }

    public void ImportFood()
    {
        FindObjectOfType<AssetsHolder>().importedSet = foodSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < foodSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = foodSet.setIcons[i];

        splashMat.mainTexture = foodSet.splash;
    }

    public void ImportRoses()
    {
        FindObjectOfType<AssetsHolder>().importedSet = rosesSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < rosesSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = rosesSet.setIcons[i];

        splashMat.mainTexture = rosesSet.splash;
    }

    /// <summary>
    /// Same steps as ImportSea, with weddingSet.
    /// </summary>
    public void ImportWedding()
    {
        FindObjectOfType<AssetsHolder>().importedSet = weddingSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < weddingSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = weddingSet.setIcons[i];

        splashMat.mainTexture = weddingSet.splash;
    }

    public void ImportDog()
    {
        FindObjectOfType<AssetsHolder>().importedSet = dogSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < dogSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = dogSet.setIcons[i];

        splashMat.mainTexture = dogSet.splash;
    }

    public void ImportSnow()
    {
        FindObjectOfType<AssetsHolder>().importedSet = snowSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < snowSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = snowSet.setIcons[i];

        splashMat.mainTexture = snowSet.splash;
    }
    public void ImportCastle()
    {
        FindObjectOfType<AssetsHolder>().importedSet = castleSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < castleSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = castleSet.setIcons[i];

        splashMat.mainTexture = castleSet.splash;
    }
    public void ImportDragon()
    {
        FindObjectOfType<AssetsHolder>().importedSet = dragonSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < dragonSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = dragonSet.setIcons[i];

        splashMat.mainTexture = dragonSet.splash;
    }
    /// <summary>
    /// Same steps as ImportSea, with autumnSet.
    /// </summary>
    public void ImportAutumn()
    {
        FindObjectOfType<AssetsHolder>().importedSet = autumnSet;

        MainMenuControl mainMenu = FindObjectOfType<MainMenuControl>();
        for (int i = 0; i < autumnSet.setIcons.Length; i++)
            mainMenu.transform.Find(i.ToString()).GetComponent<SpriteRenderer>().sprite = autumnSet.setIcons[i];

        splashMat.mainTexture = autumnSet.splash;
    }
}
