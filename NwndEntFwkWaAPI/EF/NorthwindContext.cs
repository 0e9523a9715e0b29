/*
 * Configures the EF Core context used by the data layer. It connects through Npgsql using a
 * connection string taken from an environment variable or, when that is unset, from
 * DefaultConnectionString. It maps the three entity classes to their tables with keys, length
 * limits and foreign keys. The data layer creates a new instance for every operation, and
 * OnConfiguring runs for each instance.
 */
using System;
using Microsoft.EntityFrameworkCore;

namespace NwndEntFwkWaAPI.EF
{
    /// <summary>
    /// The Northwind database. PostgreSQL stands in for SQL Server; the environment variable
    /// NORTHWIND_CONNECTION holds the connection string.
    /// </summary>
    public class NorthwindContext : DbContext
    {
        public const string DefaultConnectionString = "Host=localhost;Database=northwind;Username=postgres;Password=postgres";

        public NorthwindContext()
        {
        }

        public DbSet<Categories> Categories { get; set; }
        public DbSet<Suppliers> Suppliers { get; set; }
        public DbSet<Products> Products { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // The environment variable is read each time a context is configured, so a change
            // affects only contexts created afterwards.
            optionsBuilder.UseNpgsql(Environment.GetEnvironmentVariable("NORTHWIND_CONNECTION") ?? DefaultConnectionString);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<Categories>(entity =>
            {
                entity.ToTable("Categories");
                entity.HasKey(e => e.CategoryID);
                // IsRequired makes the column non-nullable, and HasMaxLength sets the column size
                // the model describes.
                entity.Property(e => e.CategoryName).IsRequired().HasMaxLength(15);
            });

            modelBuilder.Entity<Suppliers>(entity =>
            {
                entity.ToTable("Suppliers");
                entity.HasKey(e => e.SupplierID);
                entity.Property(e => e.CompanyName).IsRequired().HasMaxLength(40);
                entity.Property(e => e.ContactName).HasMaxLength(30);
                entity.Property(e => e.ContactTitle).HasMaxLength(30);
                entity.Property(e => e.Address).HasMaxLength(60);
                entity.Property(e => e.City).HasMaxLength(15);
                // The property Region1 is stored in a column named "Region".
                entity.Property(e => e.Region1).HasColumnName("Region").HasMaxLength(15);
                entity.Property(e => e.PostalCode).HasMaxLength(10);
                entity.Property(e => e.Country).HasMaxLength(15);
                entity.Property(e => e.Phone).HasMaxLength(24);
                entity.Property(e => e.Fax).HasMaxLength(24);
            });

            modelBuilder.Entity<Products>(entity =>
            {
                entity.ToTable("Products");
                entity.HasKey(e => e.ProductID);
                entity.Property(e => e.ProductName).IsRequired().HasMaxLength(40);
                entity.Property(e => e.QuantityPerUnit).HasMaxLength(20);
                // Restrict makes the database reject deleting a category or supplier that products
                // still reference, instead of cascading or clearing the key. No navigation
                // properties exist, so each relation is configured by entity type alone.
                entity.HasOne<Categories>().WithMany().HasForeignKey(e => e.CategoryID).OnDelete(DeleteBehavior.Restrict);
                entity.HasOne<Suppliers>().WithMany().HasForeignKey(e => e.SupplierID).OnDelete(DeleteBehavior.Restrict);
            });
        }
    }
}
