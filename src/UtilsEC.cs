public partial class RMScript : RandomMap
{
	string[] m_MarketResources = { "Food", "Wood", "Gold" };

	// For each computer player of the team and each pair of resources, a looping trigger: every
	// interval seconds, with at least sellAbove of the first and less than buyBelow of the
	// second, it grants sellAmount (a negative one) of the first and buyAmount of the second.
	public void UtilsEC_AddMarketManager(int nTeam, int sellAbove, int buyBelow, int sellAmount, int buyAmount, float interval)
	{
		for (int i = 1; i < cNumberPlayers; i++)
		{
			if (GetPlayerTeam(i) != nTeam || IsPlayerHuman(i))
			{
				continue;
			}
			foreach (string strSell in m_MarketResources)
			{
				foreach (string strBuy in m_MarketResources)
				{
					if (strSell == strBuy)
					{
						continue;
					}
					CreateTrigger("UtilsEC_p" + i + "_" + strSell + "To" + strBuy, loop: true);
					TriggerCondition_Timer(interval);
					TriggerCondition_PlayerResource(i, strSell, ">=", sellAbove);
					TriggerCondition_PlayerResource(i, strBuy, "<", buyBelow);
					TriggerEffect_GrantResources(i, strSell, sellAmount);
					TriggerEffect_GrantResources(i, strBuy, buyAmount);
				}
			}
		}
	}
}
