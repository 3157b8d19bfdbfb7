/*
 * Registers this account to be moved to another device. Once the panel has entered, it requests an
 * ID code and shows it. The user then enters a four-character password. OnRegistMoveDevice sends
 * the code and the password, then shows both in a confirmation whose OK button leaves the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui
{
	public class RegistMoveDevicePanel : UiPanel
	{

		public Text auth;
		public InputField inputPW;

		string authCode;
		GetUserAuthCodeRequest request;

		private int characterCount = 4;

		// Methods

		public static UiPanel Create()
		{
			var resource = Resources.Load<RegistMoveDevicePanel>( "RegistMoveDevicePanel" );
			return Instantiate(resource);
		}

		public override void OnFirstEnterFinished()
		{
			request = new GetUserAuthCodeRequest();
			request.OnResult = OnGetUserAuthCodeResult;
			request.Send();
		}

		public override void OnBack()
		{
			base.OnBack();
			// Only the ID-code request is kept in the field, so backing out aborts only that
			// request. The registration request is held in a local and keeps running.
			if( request != null )
			{
				request.Abort();
			}
		}

		void OnDestroy()
		{
			LoadingView.Instance.Hide();
		}

		void OnGetUserAuthCodeResult( IDictionary items )
		{
			authCode = items.GetString( "auth_code" );
			auth.text = "ID: " + items.GetString( "auth_code" );
		}

		public void OnRegistMoveDevice()
		{
			var password = inputPW.text;

			// characterCount is 4, so a password such as "ab1" is rejected with an alert before
			// anything is sent.
			if( password.Length != characterCount )
			{
				UiAlertDialog.Create( string.Empty, "パスワードを4桁で入力してください", "確認" ).Show();
				return;
			}

			var request = new RegistMoveDeviceRequest( authCode, password );
			request.OnResult = items => OnRegistMoveDeviceResult( items, password );
			request.Send();
		}

		void OnRegistMoveDeviceResult( IDictionary items, string password )
		{
			var title = string.Empty;
			var message = "データ移行の登録が\n完了しました。" +
				"\n新しい端末でデータ移行" +
				"\n手続きを行う場合は" +
				"\n旧端末のアプリケーションを" +
				"\n終了させてから" +
				"\n行ってください。";
			
			message += "\nID " + authCode;
			// The password sent, not the field, so an edit made while the request is pending does
			// not show in the confirmation.
			message += "\nパスワード " + password;
			
			var dialog = UiAlertDialog.Create( title, message, "OK" );
			dialog.OnPositive += OnBack;
			dialog.Show();
		}
		
		public void OnPasswordValueChanged( InputField sender )
		{
			// As the user types, this strips everything except ASCII letters and digits from the
			// field; for example, "ab#1" becomes "ab1".
			foreach( char c in sender.text.ToCharArray() )
			{
				if( 'a' <= c && c <= 'z' ) continue;
				if( 'A' <= c && c <= 'Z' ) continue;
				if( '0' <= c && c <= '9' ) continue;
				else sender.text = sender.text.Replace( c.ToString(), string.Empty );
			}
		}
	}
}
