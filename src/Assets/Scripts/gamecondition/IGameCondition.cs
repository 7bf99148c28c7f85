/*
 * A game condition whose Evaluate gives a bool and which is saved and restored through
 * SerializableData.
 */
namespace aldetor
{
    public interface IGameCondition
    {
        bool Evaluate();
        SerializableData Serialize();
        void Deserialize(SerializableData _data);
    }
}
