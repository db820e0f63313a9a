/// <summary>
/// A scored player: name, score, photo URL and Facebook id.
/// </summary>
public interface IScore
{
	string Name { get; set; }
	int Score { get; set; }
	string PhotoUrl { get; set; }
	string FacebookId { get; set; }
}
