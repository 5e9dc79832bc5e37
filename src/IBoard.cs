/*
 * A system clipboard that UniClipboard reads and writes through.
 */
public interface IBoard
{
	void SetText(string str);
	string GetText();
}
