/*
 * Shows a notification balloon from a tray icon, then keeps the icon in the tray until the user
 * interacts with it or about ten seconds pass, and then removes it. Callers construct an instance
 * with the message text and await ShowTaskTrayIcon. After the balloon is shown, that method polls
 * a shared flag. The icon's mouse and balloon event handlers set the flag to end the wait early.
 * Disposing the icon removes it from the tray.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Jp.Velrenia.Cloud.CardSyncClient {
    public class TaskTrayNotifier : Component {

        /// <summary>
        /// Set to true by every event handler below and read by the polling loop in
        /// ShowTaskTrayIcon; nothing sets it back to false once it is true.
        /// </summary>
        private bool cancel_flag;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.NotifyIcon The_meishi;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">通知メッセージ</param>
        public TaskTrayNotifier( string message ) {
            InitializeComponent();

            // Replaces the placeholder balloon text that InitializeComponent assigns, so this must
            // run after that call.
            this.The_meishi.BalloonTipText = message;
            cancel_flag = false;
        }

        /// <summary>
        /// Designer constructor: it registers this component with the container and leaves the
        /// placeholder balloon text in place.
        /// </summary>
        public TaskTrayNotifier(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();
        }

        /// <summary>
        /// メッセージ通知開始
        /// </summary>
        public async Task ShowTaskTrayIcon() {
            await Task.Run( () => ShowBalloonTip() );

            // 100 waits of 100 ms give about 10 seconds, matching the 10000 ms passed to
            // ShowBalloonTip. The flag is checked only after each delay, so an interaction ends
            // the wait up to 100 ms later.
            for ( int i = 0; i < 100; i++ ) {
                await Task.Delay( 100 );
                if ( cancel_flag ) {
                    break;
                }
            }

            // Runs on both the timeout path and the early-exit path, so the icon is always removed
            // from the tray when the wait ends.
            this.The_meishi.Dispose( );
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_Click( object sender, EventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_MouseClick( object sender, System.Windows.Forms.MouseEventArgs e ) {
            cancel_flag = true;
        }


        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_DoubleClick( object sender, EventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_MouseDoubleClick( object sender, System.Windows.Forms.MouseEventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_BalloonTipClosed( object sender, EventArgs e ) {
            // Closing the balloon also ends the wait, even when the icon itself was never clicked.
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_BalloonTipClicked( object sender, EventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e ) {
            // Moving the pointer over the icon counts as an interaction, so hovering alone ends
            // the wait.
            cancel_flag = true;
        }
        /// <summary>
        /// 通知にクリックを検知した場合の処理
        /// </summary>
        private void The_meishi_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e ) {
            cancel_flag = true;
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // The NotifyIcon was created with this container, so disposing the container disposes
            // the icon as well.
            if ( disposing && (components != null) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof( TaskTrayNotifier ));
            this.The_meishi = new System.Windows.Forms.NotifyIcon( this.components );
            // 
            // The_meishi
            // 
            this.The_meishi.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.The_meishi.BalloonTipText = "test";
            this.The_meishi.BalloonTipTitle = "名刺ファイリングCLOUD";
            this.The_meishi.Icon = ((System.Drawing.Icon)(resources.GetObject( "The_meishi.Icon" )));
            this.The_meishi.Text = "名刺ファイリングCLOUD";
            this.The_meishi.Visible = true;
            this.The_meishi.BalloonTipClicked += new System.EventHandler( this.The_meishi_BalloonTipClicked );
            this.The_meishi.BalloonTipClosed += new System.EventHandler( this.The_meishi_BalloonTipClosed );
            this.The_meishi.Click += new System.EventHandler( this.The_meishi_Click );
            this.The_meishi.DoubleClick += new System.EventHandler( this.The_meishi_DoubleClick );
            this.The_meishi.MouseClick += new System.Windows.Forms.MouseEventHandler( this.The_meishi_MouseClick );
            this.The_meishi.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler( this.The_meishi_MouseDoubleClick );
            this.The_meishi.MouseDown += new System.Windows.Forms.MouseEventHandler( this.The_meishi_MouseDown );
            this.The_meishi.MouseMove += new System.Windows.Forms.MouseEventHandler( this.The_meishi_MouseMove );
            this.The_meishi.MouseUp += new System.Windows.Forms.MouseEventHandler( this.The_meishi_MouseUp );
        }

        private void ShowBalloonTip() {
            this.The_meishi.ShowBalloonTip( 10000 );
        }
        #endregion
    }
}
