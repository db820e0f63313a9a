/// <summary>
/// Holds the owner's current state: Enter on the way in, Execute every update, Exit on the way out.
/// </summary>
public class StateMachine<T> where T : class, new()
{
	T m_owner;
	State<T> m_currentState;

	public StateMachine(T owner)
	{
		m_owner = owner;
	}

	public void InitializeWith(State<T> state)
	{
		m_currentState = state;
		m_currentState.Enter(m_owner);
	}

	public void ChangeState(State<T> newState)
	{
		if (m_currentState != null)
		{
			m_currentState.Exit(m_owner);
		}

		m_currentState = newState;
		m_currentState.Enter(m_owner);
	}

	public void Update()
	{
		if (m_currentState != null)
		{
			m_currentState.Execute(m_owner);
		}
	}
}
