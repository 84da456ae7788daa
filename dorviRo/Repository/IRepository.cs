using System.Collections.Generic;

namespace dorviRo.Repository
{
    /// <summary>
    /// 数据仓库标准
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IRepository<T> where T : class
    {
        /// <summary>
        /// 获取数据集
        /// </summary>
        /// <returns></returns>
        IEnumerable<T> GetAll();
        /// <summary>
        /// 根据ID获取数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        T GetById(object id);

        /// <summary>
        /// 新增数据
        /// </summary>
        /// <param name="entity"></param>
        T Add(T entity);

        /// <summary>
        /// 新增数据，直接在T类中初始化返回一个实例
        /// </summary>
        /// <returns></returns>
        T Add();
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="entity"></param>
        void Update(T entity);

        /// <summary>
        /// 删除数据
        /// </summary>
        void Delete(object id);
    }
}
