/// <summary>
/// Round-trip string contract: Deserialize takes what Serialize produced, as MonsterCore does.
/// </summary>
internal interface Serializer
{
    string Serialize();
    void Deserialize(string base64String);
}
