/*
 * Counts battles started on the human team in a row; starting on another team resets the count.
 * Completion needs a count above 5, so the sixth battle in a row.
 */
namespace Missions
{
    public class MIM10 : MissionCounter
    {
        public override void on_battle_begin(Team myteam)
        {
            if (myteam == Team.Human)
            {
                counter++;
            }
            else counter = 0;

            f_completed = counter > 5;
        }
    }
}
