/*
 * What a car asks of whoever drives it, once per frame: steering (GetControl, -1..1, +1 steers
 * toward smaller x as the AI controllers use it), jump (GetJump) and, for AI drivers, whether they
 * may act yet (ControlsOn). Destroy is called when the car lets go of its controller. Human and
 * network drivers are always on, so ControlsOn defaults to true and ignores writes for them.
 */

public interface ICarController
{
	bool ControlsOn
	{
		get { return true; }
		set { }
	}

	float GetControl();

	float GetJump(GameUI ui);

	void Destroy();
}
