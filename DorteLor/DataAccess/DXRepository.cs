/*
 * Generic repository contract whose ids are untyped objects; one Add overload takes no entity yet
 * returns one.
 */
using System.Collections.Generic;

namespace DorteLor.DataAccess
{
    public interface DXRepository<T> where T : class
    {
        //取得
        IEnumerable<T> GetAll();

        T GetById(object id);

        //追加
        T Add(T entity);
        T Add();

        //更新
        void Update(T entity);

        //削除
        void Delete(object id);
    }
}
