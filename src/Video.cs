/*
 * Fills a dropdown with the screen's resolutions and applies the chosen one, keeping the current
 * full-screen state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class Video : MonoBehaviour
{
    public Dropdown resolutionDropdown;
    Resolution[] resolutions;

    public void SetFullScreen(bool isFullScreen)
    { 
        Screen.fullScreen = isFullScreen;
    }

    public void Start()
    {
        // Copying only width and height lets Distinct merge entries that differ only by refresh
        // rate; the reversed order becomes the dropdown order.
        resolutions = Screen.resolutions.Select(resolution => new Resolution { width = resolution.width, height = resolution.height }).Distinct().Reverse().ToArray();

        resolutionDropdown.ClearOptions();

        List<string> options = new List<string>();

        for(int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;
            options.Add(option);
        }

        resolutionDropdown.AddOptions(options);
        resolutionDropdown.RefreshShownValue();
    }

    public void SetResolution(int resolutionIndex)
    {
        // The dropdown index maps straight into resolutions, as both were built in the same order.
        Resolution resolution = resolutions[resolutionIndex];
        Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed);
    }
}
