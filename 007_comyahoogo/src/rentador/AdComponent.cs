/*
 * Plays an advert binary as a full-screen animated component inside a panel. The constructor sizes
 * the component to the display and builds an Act player from the binary. On each animation tick,
 * prepareAnimationFrame advances the player and asks the panel to stop the animation once
 * nextAdvertFrame returns false, and paintAnim then draws the current frame. freePlayerResources
 * releases the player and clears the field, so later tick and paint calls do nothing.
 */
using System.IO;
  
  using javax;
  using javax.microedition;
  using javax.microedition.lcdui.game;
  using javax.microedition.rms;
  using javax.microedition.lcdui;
  using javax.microedition.midlet;
  using com.yahoo.go.util;
  using com.yahoo.go.app;
  using com.yahoo.go.skinui;


namespace com.yahoo.go.rentador{
public class AdComponent: Component
{
	private Act m_act;
	public static long FRAME_RATE = 100;

	YahooPanel m_panel = null;

	public AdComponent(byte[] adBinary, YahooPanel panel)
	{
        m_width = ResolutionSkinData.Display_Width;
        m_height = ResolutionSkinData.Display_Height;
		setGrowY(GROW_FULL, GROWMODE_COMPONENT);
		
		m_panel = panel;		
		
		try
		{
			// If loading throws IOException, m_act stays null and every frame method skips the
			// player.
			m_act = Act.initAdvert(null, adBinary, m_width, m_height);
		}catch(System.IO.IOException e){}
	}

	public virtual void freePlayerResources()
	{
		// Reading the field once into a local means the null check and the call use the same
		// reference.
		Act act = m_act;
		if(act != null)
			act.freeAdvert();    
		
		m_act = null;
	}
	
	public override void paint(Graphics g)
	{
	}

	public override bool paintAnim(int id, Graphics g)
	{
		Act act = m_act;
		if(act != null)
		    act.paintAdvertFrame(g); // full screen
		return true;
	}

	////////////////
	// Attributes
	public override int[] getAnimationCoordinates(int id)
	{
		int[] coords = new int[4];
		coords[2] = ResolutionSkinData.Display_Width;
		coords[3] = ResolutionSkinData.Display_Height;
		return coords;
	}

	public override bool prepareAnimationFrame(int id, long time_since_last_call)
	{
		try{
			Act act = m_act;
			if(act != null)
			{
				bool i = act.nextAdvertFrame();
				if(!i)
				{
					m_panel.stopAdAnim();
				}
			}
		}catch(System.IO.IOException e){}

		return true;
	}

	public override bool handleCallKey()
	{
		return false;
	}
	
	public override void  handleDeleteKey()
	{
	}
	
}
}
