/*
 * Plays a named mp4 clip full screen from a coroutine; on init the object is parented under the 2D
 * UI root.
 */
using System.Collections;
using UnityEngine;

public class MovieSys : MonoSingleton<MovieSys> {
    private const string MOVIE_NAME = "{0}.mp4";

    public override string ResName {
        get {
            return "MovieSys";            
        }

    }

    protected override void Init() {
        // Reparents under the scene object with this name, then resets local position to zero and
        // scale to one.
        GameObject u = GameObject.Find("UI Root (2D)");
        transform.parent = u.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 秀動畫
    /// </summary>
    /// <param name="movieName"></param>
    /// <param name="movieTime"></param>
    /// <returns></returns>
    public IEnumerator PlayMovie(string movieName, float movieTime) {
        // The clip is movieName plus ".mp4", shown on black with hidden controls and fill scaling.
        Handheld.PlayFullScreenMovie(string.Format(MOVIE_NAME, movieName), Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);

        yield return new WaitForEndOfFrame();
    }
}
