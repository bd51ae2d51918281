[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("DralaTra.Tests")]
