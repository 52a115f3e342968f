/*
 * A callback contract that receives the new value of type M when its data changes.
 */
namespace Altevel.MetropolisConnect.ScriptableData
{
    public interface IOnDataChanged<M>
    {
        void OnScriptableDataChanged( M data );
    }
}
