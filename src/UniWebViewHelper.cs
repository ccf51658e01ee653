/*
 * Reports Retina iOS status; the answer is always false.
 */
using UnityEngine;

public class UniWebViewHelper
{
		public static bool RunningOnRetinaIOS ()
		{
				return false;
		}
}
