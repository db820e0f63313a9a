/*
 * Power-up set up from data, used on a player, reporting progress and end.
 */
using System;

public interface IPowerup
{
	event EventHandler OnPowerupEnded;
	event EventHandler<PowerupProgress> OnPowerupProgress;

	void SetupPowerUp(PowerupData powerupInfo);
	void UsePowerUp(PlayerManager playerManager);
	void RaisePowerupEnded();
}
