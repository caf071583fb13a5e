using System;
using UnityEngine;

// The views table: home.
public static partial class Views
{
	static partial void RegisterHome()
	{
		Of(SceneName.Home).Screens("HomeTop");
		Prefab("HomeTop", Page(typeof(HomeTopController)).Asset("m_Adapter.m_Prefab", "CmnBannerListItem"));
		Prefab("CmnBannerListItem", new View(typeof(CmnBannerListItem)));
	}
}
