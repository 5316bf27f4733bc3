/*
 * Unit tests for RelayCommand and ConfigurationHelper.
 */
using Xunit;

namespace NovelUserLogin.Tests
{
    public class RelayCommandTests
    {
        [Fact]
        public void ExecuteRunsActionAndCanExecuteFollowsPredicate()
        {
            object received = null;
            // The predicate rejects only null, so CanExecute is false for null and true for any
            // other argument.
            RelayCommand command = new RelayCommand(parameter => received = parameter, parameter => parameter != null);

            command.Execute("登录");

            Assert.Equal("登录", received);
            Assert.True(command.CanExecute("登录"));
            Assert.False(command.CanExecute(null));
        }
    }

    public class ConfigurationHelperTests
    {
        [Fact]
        public void ReadsKeyFromAppConfigAndNullForMissingKey()
        {
            // Needs the test project's app.config to map ServerName to RightsMgrServer, the node
            // name the stub server registers; a key that is not there must give null.
            Assert.Equal("RightsMgrServer", ConfigurationHelper.GetConfigurationByKey("ServerName"));
            Assert.Null(ConfigurationHelper.GetConfigurationByKey("MissingKey"));
        }
    }
}
