using System;
using System.Windows.Forms;

namespace VerifyDocumentSignature.GUI {
	public class VerifierWaitInfoDialog 
	{
		/// <summary>
		/// These fields are static, so every instance shares one parent, message and form.
		/// </summary>
		private static string m_title;
		private static string m_message;
		private static Form m_parent = null;
		private static  VerifierThreadInfoForm m_infoForm =null;
		private static bool starting = false;

		public VerifierWaitInfoDialog(Form parent) 
		{
			m_parent = parent;
		}

		public Form Parent {
			get { return m_parent; }
			set { m_parent = value; }
		}
			
		public string Title {
			get { return m_title; }
			set { m_title = value; }
		}

		public string Message {
			get { return m_message; }
			set { m_message = value; }
		}

		public static void dialogThreadRunner() 
		{
			// Set before the form exists and kept true until ShowDialog returns, so Close can wait
			// for the form and still reach it while it is open.
			starting = true;
			try 
			{
				m_infoForm = new VerifierThreadInfoForm();
				if(m_parent!=null) 
				{
					// center the form 
					int x = m_parent.Location.X + (m_parent.Width-m_infoForm.Width)/2;
					// For example, a parent at X 100 and 800 wide with a 300-wide form gives x =
					// 350.
					int y = m_parent.Location.Y + (m_parent.Height-m_infoForm.Height)/2;
					m_infoForm.SetBounds(x,y,m_infoForm.Width,m_infoForm.Height);
				}
				m_infoForm.Message = m_message;
				// This blocks the dialog thread until the form closes.
				m_infoForm.ShowDialog();
			}
			catch (Exception ex) 
			{
				UtilsLibrary.Log.MSLogger.WriteError("AnySign Verifier","There was an error while attempting to start the WaitDialog thread.",ex);
			}
			finally 
			{
				starting = false;
			}
		}

		public void ShowDialog(string title, string message) 
		{
			try 
			{
				m_title = title;
				m_message = message;
				System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(VerifierWaitInfoDialog.dialogThreadRunner));
				// Set here as well, so a Close that comes before the thread runs still waits for the form
				starting = true;
				t.Start();
			}
			catch (Exception ex) 
			{
				UtilsLibrary.Log.MSLogger.WriteError("AnySign Verifier","There was an error while attempting to show the WaitDialog dialog.",ex);
			}
		}

		public void Close() 
		{
			// implemented a simple wait mechanism due to the fact that the show dialog 
			// method creates the actual form object being referred to, and it may not have
			// been created yet in the current thread and a call to Close would throw a NullReferenceException
			// This waits in passes of 5 ms for as long as the dialog thread runs, so the form is
			// closed however long it takes to appear; when starting is false it does nothing.
			while(starting) 
			{
				if(m_infoForm != null) 
				{
					// Invoke runs KillMe on the dialog thread, which owns the form's handle.
					m_infoForm.Invoke(new System.EventHandler(m_infoForm.KillMe));
					m_infoForm = null;
				}
				else 
				{
					System.Threading.Thread.Sleep(5);
                }
			}
		}
	}
}
