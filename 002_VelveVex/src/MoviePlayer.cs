using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the game's full-screen movies (intro, unit and realm clips) and keeps the queue of movies
/// to play at the next stage (GetMovieQueue). A movie is handed to the device's player; when it
/// ends, the player reports back through MainFramework.AudioPlay, which calls OnMovieFinished, and
/// the movie's finish callback runs. A device without a movie player, as here, plays nothing: the
/// movie ends at once and its callback runs straight away.
/// </summary>
public class MoviePlayer : NrTSingleton<MoviePlayer>
{
    private Queue<string> m_kMovieQueue = new Queue<string>();
    private bool m_bPlaying = false;
    private MovieFinishDelegate m_kFinish = null;

    private MoviePlayer()
    {
    }

    public bool IsPlaying()
    {
        return m_bPlaying;
    }

    public void AddMovieQueue(string fileName)
    {
        m_kMovieQueue.Enqueue(fileName);
    }

    public Queue<string> GetMovieQueue()
    {
        return m_kMovieQueue;
    }

    public void PlayFromAsset(string fileName)
    {
        PlayFromAsset(fileName, false, null);
    }

    public void PlayFromAsset(string fileName, bool bSkip)
    {
        PlayFromAsset(fileName, bSkip, null);
    }

    /// <summary>
    /// A movie shipped in the streaming assets.
    /// </summary>
    public void PlayFromAsset(string fileName, bool bSkip, MovieFinishDelegate finish)
    {
        Play(Path.Combine(Application.streamingAssetsPath, fileName), bSkip, finish);
    }

    /// <summary>
    /// A movie shipped in the resources.
    /// </summary>
    public void PlayFromResources(string fileName, bool bSkip, MovieFinishDelegate finish)
    {
        Play(Path.Combine("Resources", fileName), bSkip, finish);
    }

    private void Play(string path, bool bSkip, MovieFinishDelegate finish)
    {
        // A movie still playing is ended first, so its callback is not lost.
        if (m_bPlaying)
        {
            OnMovieFinished();
        }

        m_bPlaying = true;
        m_kFinish = finish;
        Debug.Log("MoviePlayer : " + path + (bSkip ? " (skippable)" : string.Empty) + " - no movie player on this device");

        OnMovieFinished();
    }

    /// <summary>
    /// The movie ended or was skipped: its callback runs once.
    /// </summary>
    public void OnMovieFinished()
    {
        if (!m_bPlaying)
        {
            return;
        }

        MovieFinishDelegate finish = m_kFinish;
        m_bPlaying = false;
        m_kFinish = null;
        if (finish != null)
        {
            finish();
        }
    }

    /// <summary>
    /// The stage that started the movie is left: the movie stops without its callback.
    /// </summary>
    public void OnExit()
    {
        m_bPlaying = false;
        m_kFinish = null;
    }
}
