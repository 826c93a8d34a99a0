/*
 * Adds no members; BaseScene checks for this type to set the 3.5 laser range.
 */
using VRPlayer;

namespace VRPlayer.Scenes
{
	public class NoviceHelpScene : VRInteractionScene {

    }
}
