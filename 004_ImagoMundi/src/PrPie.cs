/*
 * Makes three toggle buttons act as a one-at-a-time selector for three panels. _Ready finds the
 * buttons, and ConnectNodes must then supply the panels from UiPadronReal and subscribe to the
 * Toggled signals. Any toggle first closes everything, then reopens only the pressed button's
 * panel.
 */
using Godot;


namespace ImagoMundi;


public partial class PrPie : TextureRect
{
	private AdelantadosPnl   AdelantadosPnl;
	private ContratoPnl      ContratoPnl;
	private VoyagePnl        VoyagePnl;
	private TextureButton    bt_adelantados;
	private TextureButton    bt_contrato;
	private TextureButton    bt_voyage;



	enum State
	{
		Idle, 
		Adelantados,
		Contrato,
		Voyage
	}



	public override void _Ready()
	{
		bt_adelantados        = GetNode<TextureButton>("bt_adelantados");
		bt_contrato           = GetNode<TextureButton>("bt_contrato");
		bt_voyage             = GetNode<TextureButton>("bt_voyage");
	}


	public void ConnectNodes( UiPadronReal uiPadronReal )
	{
		ContratoPnl          = uiPadronReal.ContratoPnl;
		VoyagePnl            = uiPadronReal.VoyagePnl;
		AdelantadosPnl       = uiPadronReal.AdelantadosPnl;

		// These handlers use the panel fields, so ConnectNodes must run after _Ready, and calling
		// it twice would subscribe each handler twice.
		bt_adelantados.Toggled 	+= ( p ) => ChangeState( State.Adelantados, p );
		bt_contrato.Toggled    	+= ( p ) => ChangeState( State.Contrato   , p );
		bt_voyage.Toggled      	+= ( p ) => ChangeState( State.Voyage     , p );
	}


	private void ClosePanels()
	{
		// SetPressedNoSignal clears the buttons without raising Toggled, so ChangeState is not
		// re-entered.
		bt_adelantados.SetPressedNoSignal( false );
		bt_contrato.SetPressedNoSignal( false );
		bt_voyage.SetPressedNoSignal( false );
		ContratoPnl.Activate( false );
		VoyagePnl.Activate( false );
		AdelantadosPnl.Activate( false );
	}


	private void ChangeState( State state, bool pressed )
	{
		ClosePanels();

		// Releasing the active button leaves every panel closed.
		if( !pressed )
			return;

		switch( state )
		{
			case State.Adelantados:
				// The pressed state was cleared by ClosePanels, so it is set again here.
				bt_adelantados.SetPressedNoSignal( true );
				AdelantadosPnl.Activate( true );
				break;
			case State.Contrato:
				bt_contrato.SetPressedNoSignal( true );
				ContratoPnl.PlayerInCasa();
				break;
			case State.Voyage:
				bt_voyage.SetPressedNoSignal( true );
				// The panel's content is filled before the panel is shown.
				VoyagePnl.DisplayCurrentVoyage();
				VoyagePnl.Activate( true );
				break;

			default: break;
		}
	}
}
