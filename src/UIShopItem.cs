/*
 * A shop entry that shows a product's name, description and localized price. When clicked, it
 * raises OnButtonOptionClicked with that product's shop info. UIShopItemEventArg and
 * ShopInfoEventArgs both wrap an IAPShopInfo; the item raises the second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIShopItemEventArg : EventArgs
{
	public IAPShopInfo Data;

	public UIShopItemEventArg(IAPShopInfo shopInfo)
	{
		 Data = shopInfo;
	}
}

public class ShopInfoEventArgs : EventArgs
{
	public ShopInfoEventArgs(IAPShopInfo info)
	{
		Info = info;
	}

	public IAPShopInfo Info { get; private set; }
}

public class UIShopItem : MonoBehaviour
{
	[SerializeField]
	private Text m_title;
	[SerializeField]
	private Text m_description;
	[SerializeField]
	private Button m_button;
	[SerializeField]
	private Text m_buttonText;

	private IAPShopInfo m_info;
	
	public event EventHandler<ShopInfoEventArgs> OnButtonOptionClicked;

	protected virtual void RaiseButtonClick(IAPShopInfo info)
	{
		// Copying the delegate to a local means the null check and the call see the same
		// subscriber list.
		EventHandler<ShopInfoEventArgs> handler = this.OnButtonOptionClicked;
		if (handler != null)
		{
			handler(this, new ShopInfoEventArgs(info));
		}
	}

	public void SetupShopItem(IAPShopInfo info)
	{
		m_info = info;

		m_title.text = info.ProductInfo.Name;
		m_description.text = info.ProductInfo.Description;
		m_buttonText.text = info.ProductInfo.LocalizedPrice;

		// Adds without clearing, so each further call to SetupShopItem stacks another listener.
		// Each listener sends the current m_info, because the lambda reads the field.
		m_button.onClick.AddListener(
			() =>
			{
				RaiseButtonClick(m_info);
			}
		);
	}
}
