using UnityEngine;

/// <summary>
/// This class checks for any timeout like network timeout and ...
/// Aim: to create an alert when some of process take seconds and the user should know that there is something wrong
/// </summary>
public class RequestTimeoutProcessor
{
	/// <summary>
	/// The limit is counted in the same units as the dTime passed to Process, so seconds when
	/// Time.deltaTime is used.
	/// </summary>
	private const float TIMEOUTTOTAL = 60;
	
	private static RequestTimeoutProcessor m_requesttimeoutprocessor;
	
	private RequestTimeoutProcessor() {	
	}
	
	/// <summary>
	/// Instance
	/// </summary>
	public static RequestTimeoutProcessor Instance {
		get {
			if (m_requesttimeoutprocessor == null)
            {
                m_requesttimeoutprocessor = new RequestTimeoutProcessor();
            }
		return  m_requesttimeoutprocessor;
		}
	}
	
	protected float m_totalofflineTime;
	protected bool m_bIsTotalOffline;
	
	/// <summary>
	/// Process TOTAL_OFFLINE time check
	/// </summary>
	/// <value>
	/// The total offline.
	/// </value>
	public bool TOTAL_OFFLINE {
		// Setting the property restarts the count only when not already offline, so repeated true
		// values keep accumulating. Setting false clears the flag, and the next true starts again
		// from zero.
		set {
			if (!m_bIsTotalOffline) {
				m_bIsTotalOffline = true;
				m_totalofflineTime = 0;
			}
			
			if (!value) {
				m_bIsTotalOffline = false;
			}
		}
	}
	
	private DelegateEmpty m_callback_totaloffline;
	public void RegisterTotaloffline(DelegateEmpty callback) {
		m_callback_totaloffline = callback;
	}
	
	public delegate void DelegateEmpty();
	
	/// <summary>
	/// Once the limit is reached, the callback fires on every following call until TOTAL_OFFLINE is
	/// set to false. It must be registered first, or the call throws.
	/// </summary>
	public void Process(float dTime) {
		if (m_bIsTotalOffline) {
			Debug.Log("TimeoutTotaloffline.Process: " + m_totalofflineTime.ToString() + "/" + TIMEOUTTOTAL.ToString());
			
			if ((m_totalofflineTime += dTime) >= TIMEOUTTOTAL) {
				m_callback_totaloffline();
			}
		}
	}
}
