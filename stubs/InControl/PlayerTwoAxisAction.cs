// Replacement for InControl's PlayerTwoAxisAction: an X/Y pair made of four actions, so it follows their bindings.
namespace InControl
{
	public class PlayerTwoAxisAction : TwoAxisInputControl
	{
		readonly PlayerAction negativeX;
		readonly PlayerAction positiveX;
		readonly PlayerAction negativeY;
		readonly PlayerAction positiveY;

		internal PlayerTwoAxisAction( PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY )
		{
			this.negativeX = negativeX;
			this.positiveX = positiveX;
			this.negativeY = negativeY;
			this.positiveY = positiveY;
		}

		internal void Update( ulong tick, float deltaTime )
		{
			UpdateWithAxes( positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value, tick, deltaTime );
		}
	}
}
