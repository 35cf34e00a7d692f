// Stand-in for ABP's Volo.Abp.Ddd.Domain package, which NuGet does not serve here: the aggregate
// root base and the repository interfaces that the module's entities and repositories use.
using System.Linq;
using System.Threading.Tasks;
using Volo.Abp.DependencyInjection;

namespace Volo.Abp.Domain.Entities
{
    public abstract class AggregateRoot<TKey>
    {
        public virtual TKey Id { get; protected set; }

        protected AggregateRoot()
        {
        }

        protected AggregateRoot(TKey id)
        {
            Id = id;
        }
    }
}

namespace Volo.Abp.Domain.Repositories
{
    /// <summary>
    /// Repositories are transient services, so conventional registration picks up each class that
    /// implements this.
    /// </summary>
    public interface IRepository : ITransientDependency
    {
        bool? IsChangeTrackingEnabled { get; }
    }

    public interface IRepository<TEntity, TKey> : IRepository
        where TEntity : class
    {
        /// <summary>
        /// Adds the entity and saves it at once.
        /// </summary>
        Task<TEntity> InsertAsync(TEntity entity);

        Task<IQueryable<TEntity>> WithDetailsAsync();
    }
}
