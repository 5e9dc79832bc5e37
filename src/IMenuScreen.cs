/*
 * A menu screen as MenuHandler drives it: shown and hidden with its animation, told before it is
 * entered or left, and able to move the menu on or back.
 */

public interface IMenuScreen
{
	void Show();

	void Hide();

	void WillEnterMenu();

	void WillExitMenu();

	void TransitionToNextScreen(Utils.Menus toMenu);

	void TransitionToPreviousScreen();
}
