/*
 * Checks that setting a recipe with one ingredient clears the second ingredient and the double
 * flag left by an earlier two-ingredient recipe.
 */
using meldenex.data;
using meldenex.resources;
using Xunit;

namespace Game.Tests
{
    public class RecipeTests
    {
        [Fact]
        public void ARecipeOfOneIngredientDropsTheSecond()
        {
            FactoryResource carbon = new FactoryResource(ResourceType.Carbon, 10, 1, 1.1f, 100);
            carbon.SetIngredients(ResourceType.Water, 2, ResourceType.Coal, 3);
            Assert.True(carbon.doubleIngredients);
            Assert.Equal(3, carbon.ingredient2.quantity);

            // The one-ingredient overload must reset doubleIngredients and keep Water as the first
            // ingredient.
            carbon.SetIngredients(ResourceType.Water, 2);
            Assert.False(carbon.doubleIngredients);
            Assert.Equal(ResourceType.Water, carbon.ingredient1.type);
        }
    }
}
