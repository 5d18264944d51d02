/*
 * Singleton exposing DisableNavUI and Run, both of which return without doing anything.
 */
using UnityEngine;

public class AndroidNavigationBarManager : NrTSingleton<AndroidNavigationBarManager>
{
    AndroidNavigationBarManager()
    {
    }

    public void DisableNavUI()
    {
    }

    public delegate void RunPtr();

    public void Run()
    {
    }

}
