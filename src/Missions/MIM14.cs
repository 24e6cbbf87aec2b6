/*
 * Completes when the "raid" item is used while the account's "background" key holds "idCusto01".
 */
namespace Missions
{
    public class MIM14 : MissionCounter
    {
        public override void on_item_use(string item_productcode)
        {
            if (item_productcode == "raid" && Game.Instance.m_account.get_key("background") == "idCusto01")
                f_completed = true;
        }
	}
}
