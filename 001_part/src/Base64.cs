/*
 * Converts text to and from Base64 through its UTF-8 bytes, so Decode gives back any string that
 * Encode produced.
 */
using System;
using System.Text;

public static class Base64 {
	public static string Encode(string plainText) {
		var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
		return System.Convert.ToBase64String (plainTextBytes);
	}
	
	public static string Decode(string base64EncodedData) {
		// Input that is not valid Base64 makes Convert.FromBase64String throw a FormatException.
		var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
		return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
	}
}
