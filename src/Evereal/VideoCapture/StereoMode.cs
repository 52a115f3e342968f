/*
 * The stereo frame layout: mono, top-bottom or left-right.
 */
using System;

namespace Evereal.VideoCapture
{
	[Serializable]
	public enum StereoMode
	{
		NONE,
		TOP_BOTTOM,
		LEFT_RIGHT
	}
}
