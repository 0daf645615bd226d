-- The plainest main script: Init calls these functions; it logs what it gets and quits.
local Debug = CS.UnityEngine.Debug
local frames = 0

function __require(name)
  package.loaded[name] = nil
  local config = require(name)
  -- a Lua bundle stays loaded until it is unloaded: unload it, so a later call reads an updated one
  local module, path = name:match('^([^/]+)/(.+)$')
  CS.AssetBundleMgr.UnLoadLuaAsset(path, module)
  Debug.Log('__require ' .. name .. ': ' .. tostring(config.name))
  return config
end

function start()
  Debug.Log('start')
  CS.LuaManager.Instance:LoadConfig()
end

function update()
  frames = frames + 1
  Debug.Log('update ' .. frames)
end

function lateUpdate()
  Debug.Log('lateUpdate ' .. frames)
  if frames == 3 then
    CS.UnityEngine.Application.Quit()
  end
end

function onevent(...)
  local args = {}
  for i = 1, select('#', ...) do args[i] = tostring((select(i, ...))) end
  Debug.Log('onevent ' .. table.concat(args, ' '))
end

function ondestroy()
  Debug.Log('ondestroy')
end
