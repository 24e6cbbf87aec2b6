/*
 * Completes when the "freeze" item is used while the account's "background" key holds "idCusto04".
 */
namespace Missions
{
    public class MIM15 : MissionCounter
    {
        public override void on_item_use(string item_productcode)
        {
            if (item_productcode == "freeze" && Game.Instance.m_account.get_key("background") == "idCusto04")
                f_completed = true;
        }
	}
}
