/*
 * Completes when the "storm" item is used while the account's "background" key holds "idCusto03".
 */
namespace Missions
{
    public class MIM07 : MissionCounter
    {
        public override void on_item_use(string item_productcode)
        {
            if (item_productcode == "storm" && Game.Instance.m_account.get_key("background") == "idCusto03")
                f_completed = true;
        }
	}
}
