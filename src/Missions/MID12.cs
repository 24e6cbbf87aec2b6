/*
 * Completes at the start of a battle when MenuStoreL.is_equipped reports "idCusto00" as not
 * equipped.
 */
namespace Missions
{
    public class MID12 : MissionCounter
    {
        public override void on_battle_begin(Team myteam)
        {
            if (!MenuStoreL.is_equipped("idCusto00"))
                f_completed = true;
        }
	}
}
