/*
 * Static clipboard access that creates one board on first use and forwards text to it. The board
 * created is always AndroidBoard, which calls the static Java methods setText and getText.
 * EditorBoard instead uses Unity's system copy buffer.
 */
using UnityEngine;

public class UniClipboard
{
	static IBoard _board;

	static IBoard board
	{
		get
		{
			if (_board == null)
			{
				_board = new AndroidBoard();
			}
			return _board;
		}
	}

	public static void SetText(string str)
	{
        Debug.Log("SetText");
        board.SetText(str);
	}

	public static string GetText()
	{
		return board.GetText();
	}
}

class EditorBoard : IBoard
{
	public void SetText(string str)
	{
		GUIUtility.systemCopyBuffer = str;
	}
	public string GetText()
	{
		return GUIUtility.systemCopyBuffer;
	}
}

class AndroidBoard : IBoard
{
	AndroidJavaClass cb = new AndroidJavaClass("jp.ne.donuts.uniclipboard.Clipboard");
	public void SetText(string str)
	{
        Debug.Log("Set Text At AndroidBoard: " + str);
        cb.CallStatic("setText", str);
    }
	public string GetText()
	{
		return cb.CallStatic<string>("getText");
	}
}
