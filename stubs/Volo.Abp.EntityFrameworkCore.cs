// Stand-in for ABP's Volo.Abp.EntityFrameworkCore package, which NuGet does not serve here:
// the context base and its registration on MariaDB, the model options and the EF Core repository.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Volo.Abp.Data;
using Volo.Abp.Domain.Repositories;
using Volo.Abp.EntityFrameworkCore;
using Volo.Abp.Modularity;

namespace Volo.Abp.EntityFrameworkCore
{
    public interface IEfCoreDbContext
    {
        DatabaseFacade Database { get; }

        DbSet<TEntity> Set<TEntity>()
            where TEntity : class;

        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public abstract class AbpDbContext<TDbContext> : DbContext, IEfCoreDbContext
        where TDbContext : DbContext
    {
        protected AbpDbContext(DbContextOptions<TDbContext> options)
            : base(options)
        {
        }
    }

    public interface IDbContextProvider<TDbContext>
    {
        Task<TDbContext> GetDbContextAsync();
    }

    public class DbContextProvider<TDbContext> : IDbContextProvider<TDbContext>
    {
        private readonly IServiceProvider _serviceProvider;

        public DbContextProvider(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        // Contexts are registered as transient, so each call hands out a context of its own.
        public Task<TDbContext> GetDbContextAsync()
        {
            // ABP's own provider takes the context from the current unit of work, so calls within
            // one unit of work share a context; this stub resolves a fresh context and needs no
            // unit of work.
            return Task.FromResult(_serviceProvider.GetRequiredService<TDbContext>());
        }
    }

    public class AbpEntityFrameworkCoreModule : AbpModule
    {
        public override void ConfigureServices(ServiceConfigurationContext context)
        {
            context.Services.AddTransient(typeof(IDbContextProvider<>), typeof(DbContextProvider<>));
        }
    }

    public class AbpDbContextRegistrationOptions
    {
        private readonly IServiceCollection _services;

        public AbpDbContextRegistrationOptions(IServiceCollection services)
        {
            _services = services;
        }

        public void AddRepository<TEntity, TRepository>()
            where TEntity : class
        {
            foreach (var type in typeof(TRepository).GetInterfaces().Where(typeof(IRepository).IsAssignableFrom))
            {
                _services.AddTransient(type, typeof(TRepository));
            }
        }
    }

    public static class AbpEfCoreServiceCollectionExtensions
    {
        // The context and each context interface that it implements, on MariaDB with the
        // connection string that its [ConnectionStringName] names.
        public static IServiceCollection AddAbpDbContext<TDbContext>(
            this IServiceCollection services,
            Action<AbpDbContextRegistrationOptions> optionsBuilder = null)
            where TDbContext : AbpDbContext<TDbContext>
        {
            var name = typeof(TDbContext).GetCustomAttribute<ConnectionStringNameAttribute>().Name;
            services.AddDbContext<TDbContext>((provider, options) =>
            {
                var connectionString = provider.GetRequiredService<IConfiguration>().GetConnectionString(name);
                options.UseMySql(connectionString, ServerVersion.AutoDetect(connectionString));
            }, ServiceLifetime.Transient, ServiceLifetime.Singleton);
            foreach (var type in typeof(TDbContext).GetInterfaces().Where(t => t != typeof(IEfCoreDbContext) && typeof(IEfCoreDbContext).IsAssignableFrom(t)))
            {
                services.AddTransient(type, provider => provider.GetRequiredService<TDbContext>());
            }
            optionsBuilder?.Invoke(new AbpDbContextRegistrationOptions(services));
            return services;
        }
    }
}

namespace Volo.Abp.EntityFrameworkCore.Modeling
{
    public class AbpModelBuilderConfigurationOptions
    {
        public string TablePrefix { get; set; }

        public string Schema { get; set; }

        public AbpModelBuilderConfigurationOptions(string tablePrefix, string schema)
        {
            TablePrefix = tablePrefix;
            Schema = schema;
        }
    }

    public static class AbpEntityTypeBuilderExtensions
    {
        public static void ConfigureByConvention(this EntityTypeBuilder b)
        {
            // The entities hold none of ABP's standard fields (auditing, concurrency, extra
            // properties), so there is nothing to map beyond EF Core's own conventions.
        }
    }
}

namespace Volo.Abp.Domain.Repositories.EntityFrameworkCore
{
    public class EfCoreRepository<TDbContext, TEntity, TKey> : IRepository<TEntity, TKey>
        where TDbContext : IEfCoreDbContext
        where TEntity : class
    {
        protected IDbContextProvider<TDbContext> DbContextProvider { get; }

        public bool? IsChangeTrackingEnabled => null;

        public EfCoreRepository(IDbContextProvider<TDbContext> dbContextProvider)
        {
            DbContextProvider = dbContextProvider;
        }

        public virtual async Task<IQueryable<TEntity>> GetQueryableAsync()
        {
            return (await DbContextProvider.GetDbContextAsync()).Set<TEntity>();
        }

        public virtual Task<IQueryable<TEntity>> WithDetailsAsync()
        {
            return GetQueryableAsync();
        }

        public virtual async Task<TEntity> InsertAsync(TEntity entity)
        {
            var dbContext = await DbContextProvider.GetDbContextAsync();
            dbContext.Set<TEntity>().Add(entity);
            // ABP's InsertAsync saves at once only when its autoSave argument is true, and
            // otherwise leaves saving to the unit of work; this stub saves on every insert.
            await dbContext.SaveChangesAsync();
            return entity;
        }
    }
}
