/*
 * Turns a byte count into a one-decimal string with a binary unit suffix. It divides by 1024 while
 * the rounded quotient is still at least 1, so 600 bytes already shows as "0.6 KB".
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public static class FileSizeFormatter
{
	private static readonly string[] suffixes = new string[] { "Bytes", "KB", "MB", "GB", "TB", "PB" };

	public static string FormatSize(long bytes)
	{
		int counter = 0;
		decimal number = (decimal)bytes;
		while (Math.Round(number / 1024) >= 1)
		{
			number /= 1024;
			counter++;
		}

		return string.Format("{0:n1} {1}", number, suffixes[counter]);
	}
}
