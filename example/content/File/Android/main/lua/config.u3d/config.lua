-- The plainest config: LuaManager.LoadConfig requires it through __require.
return { name = 'example' }
